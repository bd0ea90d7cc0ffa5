/*
 * Declares one Shutdown method for objects that must be told to stop their work.
 */
namespace MovieBuddy.Helpers {
	public interface IShutdownListener {
		void Shutdown();
	}
}
