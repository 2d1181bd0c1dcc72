using UnityEngine;

// A 9-slice background: sized as the 3-slice one.
public class PlaneNineEditor : PlaneTreeEditor
{
}
