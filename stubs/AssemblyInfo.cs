// Stand-in for the ModernUI controls library used by the program (not the real library).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Controls")]
