/*
 * Contract for hull wizard geometry commands. Each exposes its wizard, flags for creating sections
 * and deleting empty layers, a layering choice and a geometry creation option, and builds a
 * SectionList from a list of geometry.
 */
using System.Collections.Generic;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Pritatia.HullAssistant.Wizard.Commands
{
	internal interface BoatGeometryCommand
	{
        Pritatia.HullAssistant.IHullAssistant Wizard { get; set; }
		bool CreateSections { get; }
		bool DeleteEmptyLayers { get; }
		Pritatia.HullAssistant.Wizard.Commands.LayersBy LayersBy { get; }
		Pritatia.HullAssistant.Wizard.Commands.SectionList GetSectionList(System.Collections.Generic.IList<RMA.OpenNURBS.IOnGeometry> geometry);
		Pritatia.HullAssistant.Wizard.Commands.GeometryCreationOption GeometryCreationOption { get; }
	}
}
