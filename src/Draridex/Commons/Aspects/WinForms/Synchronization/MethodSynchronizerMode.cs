/*
 * Chooses between BeginInvoke and Invoke; Default shares the value 1 with Invoke, so the two
 * compare equal.
 */
namespace Draridex.Commons.Aspects.WinForms.Synchronization {
	public enum MethodSynchronizerMode {
		BeginInvoke = 0,
		Invoke      = 1,
		Default     = 1
	}
}
