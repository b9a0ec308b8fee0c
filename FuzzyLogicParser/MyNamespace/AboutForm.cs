/*
 * Builds a fixed-size about box. The constructor creates five labels and an OK button, then
 * InitializeForm lays them out and wires the button, and clicking the button closes the form. The
 * Graphing namespace holds helpers that forward the button's click to btnOk_Click, or expose a
 * button's Click event as an F# delegate event by adapting F# functions into EventHandlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.FSharp.Core;

namespace MyNamespace
{
    /// <summary>
    /// Fixed-size about box. The labels and button start out null, so each one must be given a
    /// control instance before InitializeForm runs.
    /// </summary>
    public class AboutForm : Form
    {

        internal Label titleLabel = default(Label);
        internal Label versionLabel = default(Label);
        internal Label copyrightLabel = default(Label);
        internal Label companyLabel = default(Label);
        internal Label rightsLabel = default(Label);
        internal Button okButton = default(Button);

        /// <summary>
        /// The controls are created before InitializeForm because it sets properties on each field
        /// and adds them to Controls. Swapping the order would dereference null fields.
        /// </summary>
        public AboutForm()
        {
            titleLabel = new Label();
            versionLabel = new Label();
            copyrightLabel = new Label();
            companyLabel = new Label();
            rightsLabel = new Label();
            okButton = new Button();
            InitializeForm();
        }

        #region " INITIALIZE FORM "
        public void InitializeForm()
        {
            // FixedSingle stops the user from resizing the 300 by 150 window.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Text = "About Fuzzy Logic Parser";
            this.Width = 300;
            this.Height = 150;

            titleLabel.Text = "Fuzzy Logic Parser";
            // The labels share Left 10 and step down by 16 pixels, from Top 10 to Top 74, and
            // AutoSize fits each one to its text.
            titleLabel.Left = 10;
            titleLabel.Top = 10;
            titleLabel.AutoSize = true;

            versionLabel.Text = "Version 1.0.0";
            versionLabel.Left = 10;
            versionLabel.Top = 26;
            versionLabel.AutoSize = true;

            companyLabel.Text = "Contoso Labs";
            companyLabel.Left = 10;
            companyLabel.Top = 42;
            companyLabel.AutoSize = true;

            copyrightLabel.Text = "Copyright 2008 Contoso Labs";
            copyrightLabel.Left = 10;
            copyrightLabel.Top = 58;
            copyrightLabel.AutoSize = true;

            rightsLabel.Text = "All Rights Reserved";
            rightsLabel.Left = 10;
            rightsLabel.Top = 74;
            rightsLabel.AutoSize = true;

            // The ampersand makes O the mnemonic, so Alt+O activates the button.
            okButton.Text = "&Ok";
            okButton.Location = new Point(200, 100);
            okButton.Anchor = AnchorStyles.Bottom;
            okButton.Click += new EventHandler(btnOk_Click);

            // The array order sets the order of the controls in the Controls collection.
            this.Controls.AddRange(new Control[] { titleLabel, versionLabel, companyLabel, copyrightLabel, rightsLabel, okButton });


        }
        #endregion
        #region " BUTTON OK CLICK "
        public void btnOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion
        internal FSharpRef<AboutForm> selfReference = default(FSharpRef<AboutForm>);
    }
}

namespace Graphing
{
    internal static class AboutFormEvents
    {
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class OkClickHandler
        {
            public MyNamespace.AboutForm @this;

            internal void Invoke(object sender, EventArgs e)
            {
                this.@this.btnOk_Click(sender, e);
            }
        }

        /// <summary>
        /// Exposes the Click event of the button passed to the constructor as an F# delegate event.
        /// Add wraps an F# function in a ClickAdapter, which passes it only the EventArgs.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class OkButtonClickEvent : Microsoft.FSharp.Control.IDelegateEvent<EventHandler>
        {
            public Button eventTarget;
            public OkButtonClickEvent(Button eventTarget)
            {
                this.eventTarget = eventTarget;
            }
            public void AddHandler(EventHandler handler)
            {
                eventTarget.Click += handler;
            }
            public void RemoveHandler(EventHandler handler)
            {
                eventTarget.Click -= handler;
            }
            public void Add(Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit> callback)
            {
                eventTarget.Click += new EventHandler(new AboutFormEvents.ClickAdapter(callback).Invoke);
            }
        }

        /// <summary>
        /// Turns an F# function of EventArgs into an EventHandler by ignoring the sender.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ClickAdapter
        {
            public Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit> eventDelegate;
            public ClickAdapter(Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit> eventDelegate)
            {
                this.eventDelegate = eventDelegate;
            }
            internal void Invoke(object sender, EventArgs e)
            {
                eventDelegate.Invoke(e);
            }
        }
    }
}
