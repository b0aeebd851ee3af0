/*
 * Adds a BoxCollider on this object, sized and centred like the tallest child's collider. Each
 * child is measured by adding a temporary collider to it and then destroying that collider.
 */
using UnityEngine;

namespace XXEngine
{
	public class AddBoxCollider : MonoBehaviour {

        public Vector3 Collider;

	    // Use this for initialization
	    void Start () 
		{
			AddCollider ();
		}

        [ContextMenu ("AddApartmentsBoxCollider")]
        public void AddApartmentsCollider()
        {
            BoxCollider bc = gameObject.AddComponent<BoxCollider>();
            for (int i = 0; i < transform.childCount; i++)
            {
                BoxCollider child = transform.GetChild(i).gameObject.AddComponent<BoxCollider>();

                // A child is used only when its collider is taller than the current one, so the
                // result copies the tallest child, offset by that child's local position.
                if (bc.size.y < child.size.y)
                {
                    bc.center = child.center + child.transform.localPosition;
                    bc.size = transform.GetChild(i).GetComponent<BoxCollider>().size;
                }

                DestroyImmediate(child);
            }
            // Keeps the height but fixes width and depth at 5, so a tallest size of (2, 8, 3)
            // becomes (5, 8, 5).
            bc.size = new Vector3(5, bc.size.y, 5);
        }

		[ContextMenu ("AddCollider")]
        public void AddCollider()
        {
            BoxCollider bc = gameObject.AddComponent<BoxCollider>();
            for (int i = 0; i < transform.childCount; i++)
            {
                BoxCollider child = transform.GetChild(i).gameObject.AddComponent<BoxCollider>();

                if (bc.size.y < child.size.y)
                {
                    bc.center = child.center + child.transform.localPosition;
                    bc.size = transform.GetChild(i).GetComponent<BoxCollider>().size;
                }

                DestroyImmediate(child);
            }
        }
	}
}
