// Stand-in for the Gui.Wizard control library: a wizard that shows one of its pages at a time above
// a Back / Next / Cancel bar, with the members the setup wizard calls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Gui.Wizard
{
    public delegate void PageEventHandler(object sender, PageEventArgs e);

    /// <summary>
    /// Page is where the wizard goes when the handler returns; a handler changes it to go elsewhere.
    /// </summary>
    public class PageEventArgs : EventArgs
    {
        public PageEventArgs(WizardPage page)
        {
            Page = page;
        }

        public WizardPage Page { get; set; }
    }

    public class WizardPage : Panel
    {
        public bool IsFinishPage { get; set; }

        public event PageEventHandler CloseFromNext;
        public event PageEventHandler CloseFromBack;
        public event EventHandler ShowFromNext;

        internal void OnCloseFromNext(PageEventArgs e)
        {
            CloseFromNext?.Invoke(this, e);
        }

        internal void OnCloseFromBack(PageEventArgs e)
        {
            CloseFromBack?.Invoke(this, e);
        }

        internal void OnShowFromNext()
        {
            ShowFromNext?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Wizard : UserControl
    {
        private readonly Panel _bar = new Panel { Dock = DockStyle.Bottom, Height = 48 };
        private readonly Button _back = new Button { Name = "backButton", Text = "< Back", Width = 75 };
        private readonly Button _next = new Button { Name = "nextButton", Text = "Next >", Width = 75 };
        private readonly Button _cancel = new Button { Name = "cancelButton", Text = "Cancel", Width = 75 };
        private WizardPage _current;

        public Wizard()
        {
            _back.Location = new System.Drawing.Point(230, 12);
            _next.Location = new System.Drawing.Point(308, 12);
            _cancel.Location = new System.Drawing.Point(396, 12);
            _bar.Controls.AddRange(new Control[] { _back, _next, _cancel });
            Controls.Add(_bar);
            _back.Click += (s, e) => MovePage(-1);
            _next.Click += (s, e) => MovePage(1);
            _cancel.Click += (s, e) => FindForm().Close();
        }

        public List<WizardPage> Pages { get; } = new List<WizardPage>();

        public bool BackEnabled { get { return _back.Enabled; } set { _back.Enabled = value; } }
        public bool NextEnabled { get { return _next.Enabled; } set { _next.Enabled = value; } }
        public bool CancelEnabled { get { return _cancel.Enabled; } set { _cancel.Enabled = value; } }

        /// <summary>
        /// Goes straight to page and raises its ShowFromNext.
        /// </summary>
        public void NextTo(WizardPage page)
        {
            Show(page);
            page.OnShowFromNext();
        }

        /// <summary>
        /// The bar docks first, so the pages fill the space above it.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            _bar.SendToBack();
        }

        protected override void OnLoad(EventArgs e)
        {
            Show(Pages[0]);
            base.OnLoad(e);
        }

        /// <summary>
        /// A page shows with every button enabled; its ShowFromNext may disable them.
        /// </summary>
        private void Show(WizardPage page)
        {
            _current = page;
            _back.Enabled = _next.Enabled = _cancel.Enabled = true;
            foreach (var each in Pages)
                each.Visible = each == page;
            _next.Text = page.IsFinishPage ? "Finish" : "Next >";
        }

        /// <summary>
        /// Closes the current page towards the next or previous one. A handler may change
        /// e.Page, or go to a page itself with NextTo; Finish closes the form.
        /// </summary>
        private void MovePage(int step)
        {
            var page = _current;
            if (step > 0 && page.IsFinishPage)
            {
                FindForm().Close();
                return;
            }
            var index = Pages.IndexOf(page) + step;
            var args = new PageEventArgs(index >= 0 && index < Pages.Count ? Pages[index] : null);
            if (step > 0)
                page.OnCloseFromNext(args);
            else
                page.OnCloseFromBack(args);
            if (_current != page || args.Page == null || args.Page == page)
                return;
            NextTo(args.Page);
        }
    }
}
