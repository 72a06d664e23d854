// Types the callers name two ways; each name below is the same type as the one it stands for.
global using FileReadModes = Pritatia.PlugIn.DocumentReadMode;
global using ReadOrImport = Pritatia.PlugIn.DocumentReadMode;
global using PritatiaDocument = Pritatia.HullAssistant.Wizard.Commands.SectionList;
global using DesignCalcBase = Pritatia.PointOfInterest;
global using DesignCalc = Pritatia.PointOfInterest;
global using BuildGeometryOption = Pritatia.HullAssistant.Wizard.Commands.GeometryCreationOption;
