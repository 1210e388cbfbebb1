/*
 * Marker attribute with no members, allowed only on properties.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Property)]
public class ExposePropertyAttribute : System.Attribute {
}
