/*
 * A WinForms label that previews text styling held by a GoAspectModifier. When a modifier is
 * attached, the label looks up a font, a fore color, a back color and an alignment code by hint
 * number and applies them, then looks them up again whenever the modifier raises
 * CollectionChanged. The integer Alignment is kept in step with TextAlign in both directions. Each
 * font property builds a whole new Font from family, size and style, because a Font cannot be
 * changed in place.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Northwoods.Go.Draw
{

    // A preview box for a GoText
    internal class GoTextPreviewBox : Label, IGoAspectControl
    {
        #region Constructors, destructor
        public GoTextPreviewBox()
            : base()
        {
            // Seeds the cached code from the inherited TextAlign, so Alignment is correct before
            // anything sets it.
            myAlignment = GetAlignment();
            // The delegate is stored so that the same instance can be removed from an old modifier
            // when AspectModifier changes.
            myCollectionChanged = new EventHandler(myAspectModifier_CollectionChanged);
        }
        #endregion

        #region Properties
        // the alignment of the Text

        [DefaultValue(2)]
        [Category("Appearance")]
        public int Alignment
        {
            get { return myAlignment; }
            set
            {
                // The equality check means an unchanged code does not reset TextAlign.
                if (myAlignment != value) SetAlignment(value);
            }
        }

        private void SetNewFont(FontFamily fam, float size, FontStyle style)
        {
            Font newfont = null;
            try
            {
                // If construction throws, the exception is swallowed, newfont stays null and the
                // current Font is kept.
                newfont = new System.Drawing.Font(fam, size, style);
            }
            catch (Exception)
            {
            }
            if (newfont != null)
                this.Font = newfont;
        }

        [Category("Appearance")]
        public FontFamily FontFamily
        {
            get { return this.Font.FontFamily; }
            set
            {
                if (this.Font.FontFamily != value)
                    SetNewFont(value, this.Font.Size, this.Font.Style);
            }
        }

        // the font size (in Point)
        [DefaultValue(8.25f)]
        [Category("Appearance")]
        public float FontSize
        {
            get { return this.Font.Size; }
            set
            {
                if (this.Font.Size != value)
                    SetNewFont(this.Font.FontFamily, value, this.Font.Style);
            }
        }

        // whether the font is in the bold form
        [DefaultValue(false)]
        [Category("Appearance")]
        public bool Bold
        {
            get { return (this.Font.Style & FontStyle.Bold) != 0; }
            set
            {
                bool bold = ((this.Font.Style & FontStyle.Bold) != 0);
                if (bold != value)
                    SetNewFont(this.Font.FontFamily, this.Font.Size, this.Font.Style ^ FontStyle.Bold);
            }
        }

        // whether the font is in the italic form
        [DefaultValue(false)]
        [Category("Appearance")]
        public bool Italic
        {
            get { return (this.Font.Style & FontStyle.Italic) != 0; }
            set
            {
                bool ital = ((this.Font.Style & FontStyle.Italic) != 0);
                if (ital != value)
                    SetNewFont(this.Font.FontFamily, this.Font.Size, this.Font.Style ^ FontStyle.Italic);
            }
        }

        [DefaultValue(false)]
        [Category("Appearance")]
        public bool StrikeThrough
        {
            get { return (this.Font.Style & FontStyle.Strikeout) != 0; }
            set
            {
                bool strike = ((this.Font.Style & FontStyle.Strikeout) != 0);
                if (strike != value)
                    SetNewFont(this.Font.FontFamily, this.Font.Size, this.Font.Style ^ FontStyle.Strikeout);
            }
        }

        // whether the font is underlined
        [DefaultValue(false)]
        [Category("Appearance")]
        public bool Underline
        {
            get { return (this.Font.Style & FontStyle.Underline) != 0; }
            set
            {
                bool under = ((this.Font.Style & FontStyle.Underline) != 0);
                if (under != value)
                    SetNewFont(this.Font.FontFamily, this.Font.Size, this.Font.Style ^ FontStyle.Underline);
            }
        }

        // keep Alignment up to date with TextAlign
        public override ContentAlignment TextAlign
        {
            get { return base.TextAlign; }
            set
            {
                base.TextAlign = value;
                // Keeps myAlignment correct when TextAlign is set directly, for example from the
                // designer, rather than through Alignment.
                myAlignment = GetAlignment();
            }
        }

        // The aspect modifier that this control reads from or changes
        [Browsable(false)]
        public GoAspectModifier AspectModifier
        {
            get { return myAspectModifier; }
            set
            {
                if (myAspectModifier != value)
                {
                    // The handler is detached from the old modifier first, so that modifier no
                    // longer triggers updates here.
                    if (myAspectModifier != null)
                        myAspectModifier.CollectionChanged -= myCollectionChanged;

                    myAspectModifier = value;

                    // Refreshes before subscribing. Setting null detaches without changing the
                    // display, because UpdateFromAspect does nothing when there is no modifier.
                    UpdateFromAspect();

                    if (myAspectModifier != null)
                        myAspectModifier.CollectionChanged += myCollectionChanged;
                }
            }
        }
        #endregion

        #region Methods

        // set the alignment and TextAlign properties
        private void SetAlignment(int value)
        {
            switch (value)
            {
                // 0, 1 and any code not listed all show as MiddleCenter.
                default:
                case 0:
                case 1:
                    TextAlign = ContentAlignment.MiddleCenter;
                    break;
                case 2:
                    TextAlign = ContentAlignment.TopLeft;
                    break;
                case 4:
                    TextAlign = ContentAlignment.TopRight;
                    break;
                case 16:
                    TextAlign = ContentAlignment.BottomLeft;
                    break;
                case 8:
                    TextAlign = ContentAlignment.BottomRight;
                    break;
                case 32:
                    TextAlign = ContentAlignment.TopCenter;
                    break;
                case 256:
                    TextAlign = ContentAlignment.MiddleLeft;
                    break;
                case 64:
                    TextAlign = ContentAlignment.MiddleRight;
                    break;
                case 128:
                    TextAlign = ContentAlignment.BottomCenter;
                    break;
            }
            // The TextAlign assignment above has already stored GetAlignment's code through the
            // override; this replaces it with the raw value. For example, Alignment = 0 shows
            // MiddleCenter, which the override briefly records as 1, and then 0 is stored.
            myAlignment = value;
        }

        // get the alignment that corresponds to the current TextAlign
        private int GetAlignment()
        {
            // The reverse of SetAlignment, except that MiddleCenter always maps to 1, never 0.
            switch (TextAlign)
            {
                case ContentAlignment.TopLeft:
                    return 2;
                case ContentAlignment.TopCenter:
                    return 32;
                case ContentAlignment.TopRight:
                    return 4;
                case ContentAlignment.MiddleLeft:
                    return 256;
                case ContentAlignment.MiddleRight:
                    return 64;
                case ContentAlignment.BottomLeft:
                    return 16;
                case ContentAlignment.BottomCenter:
                    return 128;
                case ContentAlignment.BottomRight:
                    return 8;
                default:
                case ContentAlignment.MiddleCenter:
                    return 1;
            }
        }

        // update the values from the AspectModifier
        private void UpdateFromAspect()
        {
            if (myAspectModifier != null)
            {
                // One args object is reused, changing only Hint before each Find. Each result is
                // type-checked, and a fixed fallback is used when it has the wrong type.
                GoChangedEventArgs e = new GoChangedEventArgs();

                e.Hint = 15;
                object obj = AspectModifier.Find(e);
                if (obj is Font) this.Font = (Font)obj;
                else this.Font = this.Parent.Font;

                e.Hint = 13;
                obj = AspectModifier.Find(e);
                if (obj is Color) this.ForeColor = (Color)obj;
                else this.ForeColor = Color.Black;

                e.Hint = 10;
                obj = AspectModifier.Find(e);
                if (obj is Color) this.BackColor = (Color)obj;
                else this.BackColor = Color.White;

                e.Hint = 8;
                obj = AspectModifier.Find(e);
                // Goes through the Alignment setter, so TextAlign changes only when the code
                // differs. The fallback of 0 shows MiddleCenter.
                if (obj is int) Alignment = (int)obj;
                else Alignment = 0;
            }
        }
        #endregion

        #region Event handlers
        private void myAspectModifier_CollectionChanged(object sender, EventArgs e)
        {
            // Any change to the modifier's collection re-reads all four aspects, not just the one
            // that changed.
            UpdateFromAspect();
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Can hold a code that GetAlignment never returns, such as 0 or an unlisted value, because
        /// SetAlignment stores the raw code.
        /// </summary>
        private int myAlignment;
        private GoAspectModifier myAspectModifier;
        // change when the Aspect changes
        private EventHandler myCollectionChanged;
        #endregion
    }
}
