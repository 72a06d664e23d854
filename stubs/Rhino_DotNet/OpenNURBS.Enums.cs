// Plain stand-in for the CAD host's SDK (RMA.OpenNURBS enumerations), written from the plug-in's calls.
namespace RMA.OpenNURBS
{
	/// <summary>Holder of the geometry library's shared enumerations.</summary>
	public class IOn
	{
		public enum object_color_source { color_from_layer = 0, color_from_object = 1, color_from_material = 2, color_from_parent = 3 }
		public enum object_mode { normal_object = 0, hidden_object = 1, locked_object = 2, idef_object = 3 }
		/// <summary>
		/// Only some of the host's object types appear here.
		/// </summary>
		public enum object_type
		{
			unknown_object_type = 0, point_object = 1, pointset_object = 2, curve_object = 4, surface_object = 8,
			brep_object = 0x10, mesh_object = 0x20, annotation_object = 0x200, instance_reference = 0x1000, any_object = -1
		}
		public enum unit_system { no_unit_system = 0, millimeters = 2, centimeters = 3, meters = 4, kilometers = 5, inches = 8, feet = 9, miles = 10 }
		public enum view_projection { unknown_view = 0, parallel_view = 1, perspective_view = 2 }
		public enum active_space { no_space = 0, model_space = 1, page_space = 2 }
		public enum continuity { unknown_continuity = 0, C0_continuity = 1, C1_continuity = 2, C2_continuity = 3, G1_continuity = 4, G2_continuity = 5 }
		public enum coordinate_system { world_cs = 0, camera_cs = 1, clip_cs = 2, screen_cs = 3 }
		public enum view_type { model_view_type = 0, page_view_type = 1, nested_view_type = 2 }
	}
}
