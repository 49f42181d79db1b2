/*
 * Shows today's and all-time high scores fetched from a SOAP score service. RefreshScores hides
 * both grids, shows the two loading indicators and starts two asynchronous requests. Each
 * completion handler then swaps its own indicator for its own grid, so the two tables can appear
 * in either order. A refresh runs automatically on Loaded and can be started again later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using VectorSpace.ScoreServiceReference;

namespace VectorSpace
{
    public partial class HighScoreTable : UserControl
    {
        ScoreServiceSoapClient hsClient;
        public HighScoreTable()
        {
            // Required to initialize variables
            InitializeComponent();

            // The client uses the endpoint configuration named "ScoreServiceSoap". Its completion
            // handlers are attached once here, so later refreshes reuse them.
            hsClient = new ScoreServiceSoapClient("ScoreServiceSoap");
            hsClient.GetAllTimeScoresCompleted += new EventHandler<GetAllTimeScoresCompletedEventArgs>(hsClient_GetAllTimeScoresCompleted);
            hsClient.GetTodaysScoresCompleted += new EventHandler<GetTodaysScoresCompletedEventArgs>(hsClient_GetTodaysScoresCompleted);
            this.Loaded += new RoutedEventHandler(HighScoreTable_Loaded);
        }

        /// <summary>
        /// A failed call has no Result, so its table is shown empty.
        /// </summary>
        void hsClient_GetTodaysScoresCompleted(object sender, GetTodaysScoresCompletedEventArgs e)
        {
            LoadingTodays.Visibility = System.Windows.Visibility.Collapsed;
            TodaysGrid.Visibility = System.Windows.Visibility.Visible;
            TodaysGrid.ItemsSource = e.Error == null ? e.Result : null;
        }

        void hsClient_GetAllTimeScoresCompleted(object sender, GetAllTimeScoresCompletedEventArgs e)
        {
            LoadingAllTime.Visibility = System.Windows.Visibility.Collapsed;
            AlltimeGrid.Visibility = System.Windows.Visibility.Visible;
            // Works the same way as the today's handler: if the call fails, the grid is shown with
            // no items.
            AlltimeGrid.ItemsSource = e.Error == null ? e.Result : null;
        }

        void HighScoreTable_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshScores();
        }

        public void RefreshScores()
        {
            // Both grids are hidden before the requests go out, so older results stay out of view
            // until new ones arrive.
            AlltimeGrid.Visibility = System.Windows.Visibility.Collapsed;
            TodaysGrid.Visibility = System.Windows.Visibility.Collapsed;
            LoadingAllTime.Visibility = System.Windows.Visibility.Visible;
            LoadingTodays.Visibility = System.Windows.Visibility.Visible;
            hsClient.GetTodaysScoresAsync("VectorSpace");
            hsClient.GetAllTimeScoresAsync("VectorSpace");
        }
    }
}
