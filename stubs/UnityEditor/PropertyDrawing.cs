// Stand-in for the UnityEditor types src/ReadOnlyDrawer.cs uses (PropertyDrawer, SerializedProperty,
// EditorGUI, CustomPropertyDrawer). Inert: there is no editor or Inspector here, so nothing calls OnGUI and
// the drawing calls do nothing.
using System;
using UnityEngine;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class CustomPropertyDrawer : Attribute
    {
        public CustomPropertyDrawer(Type type) { }
    }

    public class SerializedProperty { }

    public abstract class PropertyDrawer
    {
        public virtual void OnGUI(Rect position, SerializedProperty property, GUIContent label) { }
    }

    public static class EditorGUI
    {
        public static void BeginDisabledGroup(bool disabled) { }
        public static bool PropertyField(Rect position, SerializedProperty property, GUIContent label, bool includeChildren) { return false; }
        public static void EndDisabledGroup() { }
    }
}
