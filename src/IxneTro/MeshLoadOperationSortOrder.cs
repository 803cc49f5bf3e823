/*
 * Mesh load sort order: Descending 0, the default, or Ascending 1.
 */
namespace IxneTro {
	public enum MeshLoadOperationSortOrder {
		Descending = 0,
		Ascending = 1
	}
}
