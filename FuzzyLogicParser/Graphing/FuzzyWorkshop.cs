/*
 * A Windows Forms front end for a fuzzy advisor engine, where the user types or loads rule text,
 * parses it and then calculates choices. The Parse button builds a new FuzzyAdvisorEngine from the
 * input box and fills the Items and Rules tabs from the engine's variable, set and rule lists. The
 * Calculate button reruns the engine's choice calculation on that same engine and shows the
 * results in a grid sorted by value. Engine and FuzzySets are assigned only by Parse, so Calculate
 * and the variable double-click rely on a Parse having run first. The File menu reads and writes
 * the input box as plain text and tracks the current path so that Save can write back to it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Text;
using Microsoft.FSharp.Collections;
using static FuzzyAdvisor;
using System.Drawing;

namespace Graphing
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread for the file dialogs
        /// and other COM-backed controls.
        /// </summary>
        [STAThreadAttribute()]
        public static void Main()
        {
            Application.Run(new MyNamespace.MainForm());
        }
    }
}

namespace MyNamespace
{
    [Serializable()]
    public class MainForm : Form
    {
        internal FSharpRef<MainForm> SelfRef;
        internal string StartDirectory;
        /// <summary>
        /// A new engine is created on every Parse, and it stays null until the first Parse.
        /// </summary>
        internal FuzzyAdvisorEngine Engine;
        internal FSharpList<object> ItemCache;
        /// <summary>
        /// This is the set list taken from the engine at Parse time, kept so a variable's
        /// double-click can report which sets it matches.
        /// </summary>
        internal FSharpList<FuzzySet> FuzzySets;
        internal FSharpList<object> ChoiceCache;
        internal FSharpList<object> RuleCache;
        /// <summary>
        /// An empty string means no file has been opened or saved yet, which makes Save fall back
        /// to Save As.
        /// </summary>
        internal string CurrentFilePath;
        internal MainMenu MainMenuBar;
        internal MenuItem FileMenu;
        internal MenuItem OpenMenu;
        internal MenuItem SaveMenu;
        internal MenuItem SaveAsMenu;
        internal MenuItem ExitMenu;
        internal MenuItem HelpMenu;
        internal MenuItem AboutMenu;
        internal TabControl MainTabs;
        internal TabPage TextTab;
        internal TabPage ItemsTab;
        internal TabPage RulesTab;
        internal TabPage ResultsTab;
        internal Label InputLabel;
        internal Label FuzzySetsLabel;
        internal Label VariablesLabel;
        internal Label ResultsLabel;
        internal ListBox FuzzySetsList;
        internal ListBox VariablesList;
        internal ListBox RulesList;
        internal RichTextBox InputBox;
        internal DataGridView ResultsGrid;
        internal Button ParseButton;
        internal Button CalculateButton;
        internal OpenFileDialog OpenDialog;
        internal SaveFileDialog SaveDialog;

        public MainForm()
        {
            StartDirectory = Environment.CurrentDirectory;
            CurrentFilePath = "";
            MainMenuBar = new MainMenu();
            FileMenu = new MenuItem();
            OpenMenu = new MenuItem();
            SaveMenu = new MenuItem();
            SaveAsMenu = new MenuItem();
            ExitMenu = new MenuItem();
            HelpMenu = new MenuItem();
            AboutMenu = new MenuItem();
            MainTabs = new TabControl();
            TextTab = new TabPage();
            ItemsTab = new TabPage();
            RulesTab = new TabPage();
            ResultsTab = new TabPage();
            InputLabel = new Label();
            FuzzySetsLabel = new Label();
            VariablesLabel = new Label();
            ResultsLabel = new Label();
            FuzzySetsList = new ListBox();
            VariablesList = new ListBox();
            RulesList = new ListBox();
            InputBox = new RichTextBox();
            ResultsGrid = new DataGridView();
            ParseButton = new Button();
            CalculateButton = new Button();
            OpenDialog = new OpenFileDialog();
            SaveDialog = new SaveFileDialog();
            // Every control is constructed above before layout runs, because InitializeForm wires
            // events and adds these same instances to the tabs.
            InitializeForm();
        }
        public void InitializeForm()
        {
            FormBorderStyle = FormBorderStyle.Sizable;
            Text = "Fuzzy Logic Parser F# Test";
            Width = 300;
            Height = 300;

            Load += new EventHandler(Form_Loading);
            Closed += new EventHandler(Form_Closing);

            // The tab control fills most of the 300x300 form and is anchored on all four sides, so
            // it grows with the window.
            MainTabs.Location = new System.Drawing.Point(5, 5);
            MainTabs.Height = 260;
            MainTabs.Width = 280;
            MainTabs.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;

            MainTabs.TabPages.Add(TextTab);
            TextTab.Text = "Text";
            MainTabs.TabPages.Add(ItemsTab);
            ItemsTab.Text = "Items";
            MainTabs.TabPages.Add(RulesTab);
            RulesTab.Text = "Rules";
            MainTabs.TabPages.Add(ResultsTab);
            ResultsTab.Text = "Results";

            // Each tab page gets its own controls, and their coordinates below are relative to the
            // page.
            TextTab.Controls.AddRange(new Control[] { ParseButton, InputLabel, InputBox });
            ItemsTab.Controls.AddRange(new Control[] { FuzzySetsLabel, FuzzySetsList, VariablesLabel, VariablesList });
            RulesTab.Controls.AddRange(new Control[] { ResultsLabel, RulesList, CalculateButton });
            // A control can have only one parent, so adding CalculateButton here moves it off
            // RulesTab and onto the Results tab.
            ResultsTab.Controls.AddRange(new Control[] { CalculateButton, ResultsGrid });

            FileMenu.Text = "&File";
            OpenMenu.Text = "&Open";
            OpenMenu.Click += new EventHandler(mnuFileOpen_Click);
            SaveMenu.Text = "&Save";
            SaveMenu.Click += new EventHandler(mnuFileSave_Click);
            SaveAsMenu.Text = "Save &As";
            SaveAsMenu.Click += new EventHandler(mnuFileSaveAs_Click);
            ExitMenu.Text = "E&xit";
            ExitMenu.Click += new EventHandler(mnuFileExit_Click);
            FileMenu.MenuItems.AddRange(new MenuItem[] { OpenMenu, SaveMenu, SaveAsMenu, ExitMenu });
            HelpMenu.Text = "&Help";
            AboutMenu.Text = "&About";
            AboutMenu.Click += new EventHandler(mnuHelpAbout_Click);
            HelpMenu.MenuItems.AddRange(new MenuItem[] { AboutMenu });
            MainMenuBar.MenuItems.AddRange(new MenuItem[] { FileMenu, HelpMenu });
            Menu = MainMenuBar;

            InputLabel.Text = "Input";
            InputLabel.Location = new System.Drawing.Point(5, 2);
            InputLabel.AutoSize = true;

            InputBox.Location = new System.Drawing.Point(5, 19);
            InputBox.Width = 190;
            InputBox.Height = 50;
            InputBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;

            ParseButton.Text = "&Parse";
            // With only the Bottom anchor, the button keeps its distance from the bottom edge and
            // shifts by half of any width change, so it stays roughly centred below the input box
            // (which ends at y 69).
            ParseButton.Location = new System.Drawing.Point(65, 75);
            ParseButton.Anchor = AnchorStyles.Bottom;
            ParseButton.Click += new EventHandler(btnParse_Click);

            FuzzySetsLabel.Text = "Fuzzy Sets";
            FuzzySetsLabel.Location = new System.Drawing.Point(5, 2);
            FuzzySetsLabel.Dock = DockStyle.None;
            FuzzySetsLabel.AutoSize = true;

            FuzzySetsList.Location = new System.Drawing.Point(5, 19);
            FuzzySetsList.Width = 135;
            FuzzySetsList.Height = 80;
            FuzzySetsList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom;
            // MouseDoubleClick fires even on empty space in the list, which is why the handlers
            // check SelectedItem for null.
            FuzzySetsList.MouseDoubleClick += new MouseEventHandler(lstFuzzySets_DoubleClick);

            VariablesLabel.Text = "Variables";
            VariablesLabel.Location = new System.Drawing.Point(146, 2);
            VariablesLabel.AutoSize = true;

            VariablesList.Location = new System.Drawing.Point(146, 19);
            VariablesList.Width = 50;
            VariablesList.Height = 80;
            VariablesList.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            VariablesList.MouseDoubleClick += new MouseEventHandler(lstVariables_DoubleClick);

            ResultsLabel.Text = "Results";
            ResultsLabel.Location = new System.Drawing.Point(5, 2);
            ResultsLabel.AutoSize = true;

            RulesList.Location = new System.Drawing.Point(5, 19);
            RulesList.Width = 190;
            RulesList.Height = 80;
            RulesList.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            RulesList.MouseDoubleClick += new MouseEventHandler(lstRules_DoubleClick);

            ResultsGrid.Location = new System.Drawing.Point(5, 19);
            ResultsGrid.Width = 190;
            ResultsGrid.Height = 50;
            ResultsGrid.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            ResultsGrid.RowHeadersVisible = false;
            ResultsGrid.ColumnHeadersVisible = true;
            ResultsGrid.AllowUserToAddRows = false;
            ResultsGrid.AllowUserToDeleteRows = false;
            ResultsGrid.AllowUserToOrderColumns = false;

            // The grid has exactly two columns: column 0 holds the choice and column 1 the value.
            // Calculate sorts by column 1.
            ResultsGrid.Columns.Add(new DataGridViewTextBoxColumn());
            ResultsGrid.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ResultsGrid.Columns[0].HeaderText = "Choice";
            ResultsGrid.Columns.Add(new DataGridViewTextBoxColumn());
            ResultsGrid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ResultsGrid.Columns[1].HeaderText = "Value";

            CalculateButton.Text = "&Calculate";
            CalculateButton.Location = new System.Drawing.Point(65, 75);
            CalculateButton.Anchor = AnchorStyles.Bottom;
            CalculateButton.Click += new EventHandler(btnCalculate_Click);

            OpenDialog.Filter = "Text files|*.txt|All files|*.*";
            OpenDialog.FilterIndex = 1;
            // Both dialogs start in the working directory captured when the form was constructed,
            // not wherever the process later moves.
            OpenDialog.InitialDirectory = StartDirectory;

            SaveDialog.Filter = "Text files|*.txt|All files|*.*";
            SaveDialog.FilterIndex = 1;
            SaveDialog.InitialDirectory = StartDirectory;

            Controls.AddRange(new Control[] { MainTabs });
        }

        public void Form_Loading(object sender, EventArgs e)
        {
            // The lists are cleared at load, and Parse clears them again before refilling them.
            FuzzySetsList.Items.Clear();
            VariablesList.Items.Clear();
        }
        public void Form_Closing(object sender, EventArgs e)
        {
        }
        public void mnuFileOpen_Click(object sender, EventArgs e)
        {
            OpenDialog.DefaultExt = "txt";
            if (OpenDialog.ShowDialog() == DialogResult.OK)
            {
                // The path is recorded before loading, so Save later writes back to this file. If
                // LoadFile throws, the path has already been changed.
                CurrentFilePath = OpenDialog.FileName;
                InputBox.Clear();
                InputBox.LoadFile(CurrentFilePath, RichTextBoxStreamType.PlainText);
            }
        }
        public void mnuFileSave_Click(object sender, EventArgs e)
        {
            // With no current path this behaves as Save As. If the user cancels that dialog,
            // nothing is written and the path stays empty.
            if (string.Equals(CurrentFilePath, ""))
            {
                mnuFileSaveAs_Click(sender, e);
            }
            else
            {
                InputBox.SaveFile(CurrentFilePath, RichTextBoxStreamType.PlainText);
            }
        }
        public void mnuFileSaveAs_Click(object sender, EventArgs e)
        {
            SaveDialog.DefaultExt = "txt";
            if (SaveDialog.ShowDialog() == DialogResult.OK)
            {
                CurrentFilePath = SaveDialog.FileName;
                InputBox.SaveFile(CurrentFilePath, RichTextBoxStreamType.PlainText);
            }
        }
        public void mnuFileExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        public void mnuHelpAbout_Click(object sender, EventArgs e)
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // disposes it after the modal dialog returns.
            using (AboutForm aboutForm = new AboutForm()) aboutForm.ShowDialog();
        }
        public void lstFuzzySets_DoubleClick(object sender, MouseEventArgs e)
        {
            if (FuzzySetsList.SelectedItem == null)
            {
                return;
            }
            // The cast assumes that Parse filled this list only with FuzzySet objects.
            FuzzySet fuzzySet = (FuzzySet)FuzzySetsList.SelectedItem;
            // Show is non-modal, so several viewer windows can be open at the same time.
            new FuzzySetViewerForm(fuzzySet).Show();
        }
        public void lstVariables_DoubleClick(object sender, MouseEventArgs e)
        {
            if (VariablesList.SelectedItem == null)
            {
                return;
            }
            FuzzyVariable variable = (FuzzyVariable)VariablesList.SelectedItem;
            // The F# format "%s = %A" is curried. InvokeFast applies both the name string and the
            // value, giving text such as "temp = 21.5" for a value of 21.5.
            string text = FSharpFunc<string, double>.InvokeFast<string>(
                ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<double, string>>>(
                    new PrintfFormat<FSharpFunc<string, FSharpFunc<double, string>>, Unit, string, string, System.Tuple<string, double>>("%s = %A")),
                variable.ToString(), variable.Value);
            // FuzzySets comes from the last Parse, so the appended text reflects the sets that
            // were loaded at that time.
            MessageBox.Show(text + Graphing.MainFormHelpers.FormatMatchingSets(variable, FuzzySets));
        }
        public void lstRules_DoubleClick(object sender, MouseEventArgs e)
        {
            if (RulesList.SelectedItem == null)
            {
                return;
            }
            FuzzyRule rule = (FuzzyRule)RulesList.SelectedItem;
            MessageBox.Show(rule.ToString());
        }
        public void btnParse_Click(object sender, EventArgs e)
        {
            // All four displays are emptied first so that entries from an earlier parse do not mix
            // with the new ones.
            FuzzySetsList.Items.Clear();
            VariablesList.Items.Clear();
            RulesList.Items.Clear();
            ResultsGrid.Rows.Clear();
            // A fresh engine discards any state from the previous text, including earlier
            // calculated choices.
            Engine = new FuzzyAdvisorEngine();
            Engine.LoadText(InputBox.Text);
            FuzzySets = Engine.FSets;
            // Each engine list is reversed, then every element is passed in turn to a helper
            // object that holds this form. The helpers therefore see items in the opposite order
            // to the engine's list.
            ListModule.Iterate<FuzzyVariable>(new Graphing.MainFormHelpers.VariableListAdder(this), ListModule.Reverse<FuzzyVariable>(Engine.FVars));
            ListModule.Iterate<FuzzySet>(new Graphing.MainFormHelpers.FuzzySetListAdder(this), ListModule.Reverse<FuzzySet>(Engine.FSets));
            ListModule.Iterate<FuzzyRule>(new Graphing.MainFormHelpers.RuleListAdder(this), ListModule.Reverse<FuzzyRule>(Engine.FRules));
            ListModule.Iterate(new Graphing.MainFormHelpers.ValueRowAppender(this), ListModule.Reverse(Engine.FChoices));
        }
        public void btnCalculate_Click(object sender, EventArgs e)
        {
            // This uses the engine from the last Parse, and on this code path nothing assigns
            // Engine before a Parse.
            Engine.CalculateChoices();
            // Old rows are removed before the recalculated choices are appended, so repeated
            // clicks do not duplicate rows.
            ResultsGrid.Rows.Clear();
            // FChoices is not reversed here, unlike in Parse, because the sort that follows sets
            // the final row order anyway.
            ListModule.Iterate(new Graphing.MainFormHelpers.DoubleRowAppender(this), Engine.FChoices);
            // Sorting descending on the Value column puts the highest-valued choice in the first
            // row.
            ResultsGrid.Sort(ResultsGrid.Columns[1], ListSortDirection.Descending);
        }
        /// <summary>
        /// This builds one bracketed entry per variable by recursing on the tail and concatenating
        /// the head's text before it. The empty list ends the recursion with "". For example, a
        /// variable with name "temp", context "room" and value 21.5 gives "[temp room =
        /// 21.500000]", because %f prints six decimals.
        /// </summary>
        public string FormatVariables(FSharpList<FuzzyVariable> variables)
        {
            // A cons cell means the list has a head; anything else is the empty list.
            if (variables.IsCons)
            {
                FSharpList<FuzzyVariable> rest = variables.Tail;
                FuzzyVariable variable = variables.Head;
                // The head's text comes first in the concatenation, so the output keeps the list's
                // own order.
                return string.Concat(
                    FSharpFunc<string, string>.InvokeFast<double, string>(
                        ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, FSharpFunc<double, string>>>>(
                            new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<double, string>>>, Unit, string, string, System.Tuple<string, string, double>>("[%s %s = %f]")),
                        variable.Name, variable.Context, variable.Value),
                    FormatVariables(rest));
            }
            else { return ""; }
        }
        /// <summary>
        /// This works the same way as FormatVariables, but for sets: one "[name context =
        /// definition]" entry per set, in list order, and "" for an empty list.
        /// </summary>
        public string FormatSets(FSharpList<FuzzySet> sets)
        {
            if (sets.IsCons)
            {
                FSharpList<FuzzySet> rest = sets.Tail;
                FuzzySet fuzzySet = sets.Head;
                // %A prints Def, a list of number pairs, in F# list syntax, so each set's points
                // appear inline inside its brackets.
                return string.Concat(
                    FSharpFunc<string, string>.InvokeFast<FSharpList<System.Tuple<double, double>>, string>(
                        ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, FSharpFunc<FSharpList<System.Tuple<double, double>>, string>>>>(
                            new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<FSharpList<System.Tuple<double, double>>, string>>>, Unit, string, string, System.Tuple<string, string, FSharpList<System.Tuple<double, double>>>>("[%s %s = %A]")),
                        fuzzySet.Name, fuzzySet.Context, fuzzySet.Def),
                    FormatSets(rest));
            }
            else { return ""; }
        }
    }
}
