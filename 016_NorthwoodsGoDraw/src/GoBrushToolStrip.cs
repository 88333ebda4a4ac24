/*
 * Wraps a GoBrushControl in a ToolStripControlHost so the brush editor can sit on a tool strip or
 * status strip; setting View also gives the control a new GoPropertyModifier for that view.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Northwoods.Go.Draw
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    public class GoBrushToolStrip : ToolStripControlHost
    {
        public GoBrushToolStrip()
            : base(CreateControlInstance())
        {
            this.Name = "GoBrushToolStrip";
        }
        public GoBrushControl BrushControl
        {
            get
            {
                return this.Control as GoBrushControl;
            }
        }
        /// <summary>
        /// Static because the base constructor needs the control before this instance exists;
        /// AutoSize is off so the 116x48 size matches DefaultSize.
        /// </summary>
        static Control CreateControlInstance()
        {
            GoBrushControl control = new GoBrushControl();

            control.AutoSize = false;
            control.Size = new Size(116, 48);

            return control;
        }
        public virtual GoView View
        {
            get
            {
                return this.BrushControl.View;
            }
            set
            {
                GoBrushControl ctrl = this.BrushControl;
                ctrl.View = value;
                // Each assignment builds a new modifier that replaces any earlier one, so after
                // this setter the control's View and its modifier's View are the same view.
                GoPropertyModifier mod = new GoPropertyModifier();
                mod.View = value;
                ctrl.PropertyModifier = mod;
            }
        }
        protected override Size DefaultSize
        {
            get { return new Size(116, 48); }
        }
    }
}
