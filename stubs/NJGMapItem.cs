// Stand-in for the NJG minimap's item component: the icon type the map draws for its object.
using UnityEngine;

public class NJGMapItem : MonoBehaviour {
	public int type;
}
