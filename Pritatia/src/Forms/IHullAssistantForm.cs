using System.Collections.Generic;
using Pritatia.HullAssistant;
using Pritatia.HullAssistant.Wizard.Commands;
using RMA.OpenNURBS;

namespace Pritatia.Forms
{
    /// <summary>
    /// A hull assistant's editing form as the library command sees it: the assistant it edits and
    /// the creation choices made on it.
    /// </summary>
    public interface IHullAssistantForm
    {
        IHullAssistant Wizard { get; set; }

        GeometryCreationOption GeometryCreationOption { get; }

        bool CreateSections { get; }

        bool DeleteEmptyLayers { get; }

        LayersBy LayersBy { get; }

        SectionList GetSectionList(IList<IOnGeometry> geometry);
    }
}
