/*
 * Selects the sandbox or production Adjust environment, numbered zero and one.
 */
namespace com.adjust.sdk {
	public enum AdjustEnvironment {
		Sandbox = 0,
		Production = 1,
	}
}
