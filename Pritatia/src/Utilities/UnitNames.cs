// The callers name the plug-in's units object under several type names; all of them are
// UnitsManager.
global using UnitsSystem = Pritatia.Utilities.UnitsManager;
global using UnitSettings = Pritatia.Utilities.UnitsManager;
global using UnitConverter = Pritatia.Utilities.UnitsManager;
global using MassCostUnitScheme = Pritatia.Utilities.UnitsManager;
global using ShipUnits = Pritatia.Utilities.UnitsManager;
