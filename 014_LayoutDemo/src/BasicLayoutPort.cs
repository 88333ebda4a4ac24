/*
 * Defines a GoDiagram port drawn as an ellipse, which users can neither select nor move on their
 * own.
 */
using System;
using Northwoods.Go;
namespace LayoutDemo
{
    [Serializable]
    public class BasicLayoutPort : GoPort
    {
        public BasicLayoutPort()
        {
            this.Selectable = false;
            this.Movable = false;
            // Allows more than one link between the same pair of ports.
            this.IsValidDuplicateLinks = true;
            this.Style = GoPortStyle.Ellipse;
            // NoSpot on both ends leaves links without a fixed attachment point on this port.
            this.FromSpot = GoObject.NoSpot;
            this.ToSpot = GoObject.NoSpot;
        }
    }
}
