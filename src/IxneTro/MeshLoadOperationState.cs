/*
 * Mesh load operation states: Unknown 0, Running 1, Cancelled 2, Done 3.
 */
namespace IxneTro {
	public enum MeshLoadOperationState {
		Unknown = 0,
		
		Running = 1,
		Cancelled = 2,
		Done = 3
	}
}
