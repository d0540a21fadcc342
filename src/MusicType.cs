/// <summary>
/// The musics; ManagerSound.musics holds a clip for each, in this order.
/// </summary>
public enum MusicType {
	InGame1,
	InGame2
}
