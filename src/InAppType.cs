/// <summary>
/// The outcome of an in-app purchase. InAppRefound is the same value as InAppRefunded under
/// ManagerInApp's spelling.
/// </summary>
public enum InAppType {
	InAppBuyed,
	InAppRestored,
	InAppFailed,
	InAppCanceled,
	InAppRefunded,
	InAppRefound = InAppRefunded
}
