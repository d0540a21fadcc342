using UnityEngine;

/// <summary>
/// The game scene's panels: the result of a qualification lap.
/// </summary>
public class ManagerUI : MonoBehaviour
{
	public static ManagerUI instance;

	public GameObject panelOQualif;
	public UILabel rankLabel;
	public UILabel coinsPositionLabel;
	public UILabel coinsFoundLabel;
	public UILabel coinsTotalLabel;
	public UILabel lapTimeLabel;
	public UILabel bestLapLabel;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Shows a qualification result (rank 1 to 4, 4 without a medal) and keeps it on the track
	/// item; the qualification tutorial is then done. False when a result is already shown.
	/// </summary>
	public bool showPanelOQualif(int rank, int coinsPosition, int coinsFound, int coinsTotal, float lapTime, float bestLap)
	{
		if (panelOQualif.activeSelf) {
			return false;
		}
		panelOQualif.SetActive(true);

		rankLabel.text = "" + rank;
		coinsPositionLabel.text = "" + coinsPosition;
		coinsFoundLabel.text = "" + coinsFound;
		coinsTotalLabel.text = "" + coinsTotal;
		lapTimeLabel.text = MathUtils.timerMinutesCenti(lapTime);
		bestLapLabel.text = MathUtils.timerMinutesCenti(bestLap);

		RaceManager.instance.saveResult(rank, coinsTotal, bestLap);
		SaveManager.instance.setTutoQualif(false);
		return true;
	}
}
