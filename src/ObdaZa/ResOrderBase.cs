/*
 * Base for resource orders. It adds progress and a lazily summed total size of the resources to
 * handle.
 */
namespace ObdaZa
{
	public class ResOrderBase:OrderBase
	{
		public float progress=0f;

		protected long totalsize;
		public long TotalSize {
			get { 
				// The sum is recomputed only while totalsize is not positive. Once positive it
				// stays cached, and the setter ignores assignments.
				if (totalsize <= 0) {
					for (ushort i = 0; i < needhandleRes.Count; i++) {
						totalsize += needhandleRes [i].size;
					}
				}
				return totalsize;
			}
			set {}
		}

		public ResOrderBase():base () {
		}

		/// <summary>
		/// Clears the resource list without calling the base, so the message id lists stay intact.
		/// </summary>
		public override void deleteself(){
			needhandleRes.Clear ();
		}

		public virtual void deleteNeedHandleRes(string path){

			// Walks backward so RemoveAt does not skip the element after each removal; every entry
			// with the path is removed.
			for (int i = needhandleRes.Count - 1; i >= 0; i--) {
				if (needhandleRes [i].path == path) {
					needhandleRes.RemoveAt (i);
				}
			}

		}

	}
}
