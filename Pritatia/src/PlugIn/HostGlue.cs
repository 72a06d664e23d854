using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// The callback types of <see cref="HostGlue"/> (callers name them HostGlue.BrepEditHandler and
    /// HostGlue.GripSelectionHandler).
    /// </summary>
    public abstract class CallbackTypes
    {
        /// <summary>Called when a brep being edited changes (object, edited brep, finalize flag).</summary>
        public delegate void BrepEditHandler(IntPtr unmanaged_o, IntPtr unmanaged_brepForm, byte finalize);

        /// <summary>Called when the selected grips change (grip array, grip count, hovered grip).</summary>
        public delegate void GripSelectionHandler(IntPtr selectedGripsPtr, int objectCount, IntPtr gripPtr);
    }

    /// <summary>
    /// The plug-in's glue to the host document: the section-curve object kind, the section display
    /// colours, the grip-selection and brep-edit callbacks and a few host queries.
    /// </summary>
    public sealed class HostGlue : CallbackTypes
    {
        private HostGlue()
        {
        }

        private static GripSelectionHandler gripSelectionChanged;
        private static IOnColor firstSectionColor;
        private static IOnColor secondSectionColor;
        private static IOnColor thirdSectionColor;
        private static int sectionPolylineType;

        /// <summary>The callback registered for grip selection changes, or null.</summary>
        internal static GripSelectionHandler GripSelectionChanged
        {
            get { return gripSelectionChanged; }
        }

        /// <summary>Colours used to draw the three kinds of section curves, and the polyline type.</summary>
        internal static IOnColor[] SectionColors
        {
            get { return new[] { firstSectionColor, secondSectionColor, thirdSectionColor }; }
        }

        internal static int SectionPolylineType
        {
            get { return sectionPolylineType; }
        }

        /// <summary>
        /// Sets the colours the section curves are drawn with and the polyline type.
        /// </summary>
        public static void SetSectionColors(IOnColor first, IOnColor second, IOnColor third, int polylineType)
        {
            firstSectionColor = first == null ? null : new OnColor(first);
            secondSectionColor = second == null ? null : new OnColor(second);
            thirdSectionColor = third == null ? null : new OnColor(third);
            sectionPolylineType = polylineType;
        }

        /// <summary>
        /// True when the object is one of the plug-in's section curves.
        /// </summary>
        public static bool IsSectionCurve(IRhinoObject rhinoObject)
        {
            return rhinoObject is SectionCurveObject;
        }

        /// <summary>
        /// A new, empty section-curve object; the caller sets its curve and adds it to the document.
        /// </summary>
        public static MRhinoCurveObject CreateSectionCurveObject()
        {
            return new SectionCurveObject();
        }

        /// <summary>
        /// Registers the grip-selection callback; null unregisters it.
        /// </summary>
        public static void SetGripSelectionCallback(GripSelectionHandler callback)
        {
            gripSelectionChanged = callback;
        }

        /// <summary>
        /// Copies a native array of <paramref name="count"/> pointers.
        /// </summary>
        public static IntPtr[] CopyPointers(IntPtr array, int count)
        {
            if (array == IntPtr.Zero || count <= 0)
                return new IntPtr[0];
            IntPtr[] pointers = new IntPtr[count];
            Marshal.Copy(array, pointers, 0, count);
            return pointers;
        }

        /// <summary>
        /// Selects or unselects the object together with the objects grouped with it, and returns
        /// the ids of all of them (their tree nodes follow the same state).
        /// </summary>
        public static OnArray<Guid> SelectWithGroupMembers(MRhinoObject rhinoObject, bool select)
        {
            OnArray<Guid> ids = new OnArray<Guid>();
            if (rhinoObject == null)
                return ids;
            HashSet<int> groups = new HashSet<int>(GroupsOf(rhinoObject));
            List<IRhinoObject> related = new List<IRhinoObject> { rhinoObject };
            if (groups.Count > 0)
            {
                MRhinoObjectIterator it = new MRhinoObjectIterator(IRhinoObjectIterator.object_state.undeleted_objects, IRhinoObjectIterator.object_category.active_and_reference_objects);
                foreach (MRhinoObject other in it)
                {
                    if (ReferenceEquals(other, rhinoObject))
                        continue;
                    foreach (int group in GroupsOf(other))
                    {
                        if (groups.Contains(group))
                        {
                            related.Add(other);
                            break;
                        }
                    }
                }
            }
            foreach (IRhinoObject item in related)
            {
                if (item.IsSelectable() || !select)
                    item.Select(select, true);
                ids.Append(item.ModelObjectId());
            }
            return ids;
        }

        private static int[] GroupsOf(IRhinoObject rhinoObject)
        {
            On3dmObjectAttributes attributes = rhinoObject.Attributes() as On3dmObjectAttributes;
            return attributes == null ? new int[0] : attributes.GetGroupList();
        }

        /// <summary>
        /// Major version of the host.
        /// </summary>
        public static int HostMajorVersion()
        {
            return typeof(MRhinoApp).Assembly.GetName().Version.Major;
        }

        /// <summary>
        /// A curve object the plug-in made for a section.
        /// </summary>
        private sealed class SectionCurveObject : MRhinoCurveObject
        {
        }
    }
}
