/*
 * Shows the About window: it fills in the running assembly's version, builds a three-column list
 * of helper entries from ProgramHelpers.GetHelpers, then scrolls that list upward over the canvas
 * in an endless 15-second loop. The list must be built and laid out before the animation starts,
 * because the scroll distance comes from the laid-out row heights.
 */
#region Directives
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SetupFromUSB.Common;
#endregion

namespace SetupFromUSB.View
{
    public partial class frmAbout : Window
    {
        public frmAbout()
        {
            this.InitializeComponent();
        }

        #region Events

        #region Control

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Form

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtVersion.Text = "Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + " (Beta)";

            // Rows are added and then measured and arranged at once, so ActualHeight values exist
            // before the first render; without this the heights read below would be zero.
            this.AddHelpers();
            this.grdHelpers.Measure(new Size(this.canMain.ActualWidth, this.canMain.ActualHeight));
            this.grdHelpers.Arrange(new Rect(0, 0, this.canMain.ActualWidth, this.canMain.ActualHeight));

            // Assumes every row is as tall as the first one: 10 rows of 16 px give 160. With no
            // rows, the grid's own height is used instead.
            double height = (this.grdHelpers.RowDefinitions.Count > 0) ?
                (this.grdHelpers.RowDefinitions[0].ActualHeight * this.grdHelpers.RowDefinitions.Count) :
                (this.grdHelpers.ActualHeight);

            DoubleAnimation animation = new DoubleAnimation();
            // Starts just below the canvas bottom and ends at minus the list height, so the whole
            // list leaves the top before the loop restarts.
            animation.From = this.canMain.ActualHeight;
            animation.To = -height;
            animation.RepeatBehavior = RepeatBehavior.Forever;
            animation.Duration = new Duration(TimeSpan.Parse("0:0:15"));

            // Animating Canvas.Top only moves the grid if it sits directly inside a Canvas.
            this.grdHelpers.BeginAnimation(Canvas.TopProperty, animation);
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Helper i gets row i, with its type in column 1, a colon in column 2 and its name in
        /// column 3; column 0 is left empty. An empty list adds no rows.
        /// </summary>
        private void AddHelpers()
        {
            List<ProgramHelpersData> helpers = ProgramHelpers.GetHelpers();

            for (int i = 0; i < helpers.Count; i++)
            {
                RowDefinition row = new RowDefinition();
                row.Height = GridLength.Auto;
                this.grdHelpers.RowDefinitions.Add(row);

                TextBlock txtHelperType = new TextBlock();
                txtHelperType.HorizontalAlignment = HorizontalAlignment.Right;
                txtHelperType.Text = helpers[i].HelperType;

                Grid.SetRow(txtHelperType, i);
                Grid.SetColumn(txtHelperType, 1);

                this.grdHelpers.Children.Add(txtHelperType);

                TextBlock txtSeparator = new TextBlock();
                txtSeparator.HorizontalAlignment = HorizontalAlignment.Center;
                txtSeparator.Text = ":";

                Grid.SetRow(txtSeparator, i);
                Grid.SetColumn(txtSeparator, 2);

                this.grdHelpers.Children.Add(txtSeparator);

                TextBlock txtHelperName = new TextBlock();
                txtHelperName.HorizontalAlignment = HorizontalAlignment.Left;
                txtHelperName.FontWeight = FontWeights.Bold;
                txtHelperName.Text = helpers[i].HelperName;

                Grid.SetRow(txtHelperName, i);
                Grid.SetColumn(txtHelperName, 3);

                this.grdHelpers.Children.Add(txtHelperName);
            }
        }

        #endregion

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("https://sourceforge.net/sendmessage.php?touser=USER_ID");
        }
    }
}
