/*
 * Marker attribute; ReadOnlyDrawer draws fields that carry it greyed out in the Inspector.
 */
using UnityEngine;


public class ReadOnlyAttribute : PropertyAttribute { }
