/*
 * Audio manager states: Unknown, the zero default, or Quit.
 */
namespace JalteTra {

	public enum AudioManagerState {
		Unknown,
		
		Quit,
	}
}
