using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace RaltaLia.App
{
    /// <summary>
    /// Form that applies its own localized resources when it loads.
    /// </summary>
    public class LocalizableForm : Form
    {
        /// <summary>
        /// Applies the form's resources of the current UI culture to the form and its controls.
        /// </summary>
        public virtual void Translate()
        {
            // Resources are found by the runtime type, so each subclass gets its own resources.
            ComponentResourceManager resources = new ComponentResourceManager(this.GetType());
            // "$this" is the resource key for the form itself.
            resources.ApplyResources(this, "$this", CultureInfo.CurrentUICulture);
            // Only direct children are covered; each is looked up by its Name.
            foreach (Control control in this.Controls)
            {
                resources.ApplyResources(control, control.Name, CultureInfo.CurrentUICulture);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Translating before base.OnLoad means Load handlers already see the localized texts.
            this.Translate();
            base.OnLoad(e);
        }
    }
}
