using System;

/// <summary>
/// One entry of the track list: a track driven in one mode and order, with the player's progress
/// on it. Its values are saved in PlayerPrefs under getID().
/// </summary>
[Serializable]
public class TrackItem {
	// Place in the list, from 1; also the item's number in the cloud save.
	public int position;
	public int track;
	public Mode mode;
	public Order order;

	public bool available;
	public bool firstTime = true;
	// Best result with each ship (index 0 is Beaumont); NONE until one is won.
	public Reward[] raceRewards = { Reward.NONE, Reward.NONE, Reward.NONE, Reward.NONE };
	// Best lap time in seconds; -1 when there is no time yet.
	public float bestLap = -1;

	public string getID() {
		return "trackItem" + position;
	}

	// The best result with any ship; lower is better.
	public Reward getBestRaceReward() {
		Reward best = Reward.NONE;
		foreach (Reward r in raceRewards) {
			if (r < best) {
				best = r;
			}
		}
		return best;
	}
}
