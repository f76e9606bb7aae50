/*
 * Builds one payment button for each "other payment" record in the local SQLite store and lets the
 * cashier settle the current order with one of them. On Loaded the control caches the OrderPage
 * from DataContext and fills the wrap panel. Every generated button shares btnOther_Click, which
 * sends the entered amount and the button's label to the order page and then goes back. The scroll
 * handlers move the list by one button row and tell the order page whether scrolling up or down is
 * still possible.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.ServerAPI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Veldevel.Views.Pages.Sales
{
	/// <summary>
	/// UCPay_ETC.xaml 的互動邏輯
	/// </summary>
	public partial class UCPay_ETC : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Cached on Loaded. The scroll-state handler does nothing while this is null.
		/// </summary>
		private OrderPage _orderPage;

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		public UCPay_ETC()
		{
			this.InitializeComponent();
			Loaded += UCPay_ETC_Loaded;
		}

		private void UCPay_ETC_Loaded(object sender, RoutedEventArgs e)
		{
			_orderPage = this.DataContext as OrderPage;
			// GetOtherPay clears the panel before adding buttons, so each Loaded rebuilds the list
			// instead of duplicating it.
			GetOtherPay();
		}

		private void btnOther_Click(object sender, RoutedEventArgs e)
		{
			var orderPage = this.DataContext as OrderPage;
			if (orderPage != null && sender is Button)
			{
				var btn = (Button)sender;
				// The label text is passed as the payment name, so what the button shows is what
				// MakeOrderPayMentOther receives. The amount is parsed from the total input by
				// CostTexttoPrice.
				if (btn.Content is TextBlock)
				{
					var tbox = (TextBlock)btn.Content;
					orderPage.MakeOrderPayMentOther(ucTotalGetPrice.InputText.CostTexttoPrice(), tbox.Text);
					orderPage.BackCommand();
				}
			}
		}

		private void btnTelleZa_Click(object sender, RoutedEventArgs e)
		{
			var orderPage = this.DataContext as OrderPage;
		}

		private void btnUpload_Click(object sender, RoutedEventArgs e)
		{
			// The upload runs before the DataContext check, so it happens even when no OrderPage
			// is bound.
			ServerAPIHandler.UploadDBDataAll();
			var orderPage = this.DataContext as OrderPage;
			if (orderPage != null)
			{
				orderPage.BackCommand();
			}
		}

		private void btnDownload_Click(object sender, RoutedEventArgs e)
		{
			var orderPage = this.DataContext as OrderPage;
			if (orderPage != null)
			{
				orderPage.BackCommand();
			}
		}

		#region その他決済
		private void OtherPay_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			if (_orderPage != null)
			{
				var scrollViewer = e.OriginalSource as ScrollViewer;
				// With no scrollable height both flags are false. At the top only down is
				// possible. Below the top, up is possible and down stays possible until the
				// viewport's bottom reaches the extent. For example, with extent 300, viewport 100
				// and offset 200, 100+200 is not below 300, so down becomes false.
				if (scrollViewer.ScrollableHeight > 0)
				{
					if (scrollViewer.VerticalOffset > 0)
					{
						_orderPage.CanOtherPayScrollUp = true;
						if ((scrollViewer.ViewportHeight + scrollViewer.VerticalOffset) < scrollViewer.ExtentHeight)
						{
							_orderPage.CanOtherPayScrollDown = true;
						}
						else
						{
							_orderPage.CanOtherPayScrollDown = false;
						}
					}
					else
					{
						_orderPage.CanOtherPayScrollUp = false;
						_orderPage.CanOtherPayScrollDown = true;
					}
				}
				else
				{
					_orderPage.CanOtherPayScrollDown = false;
					_orderPage.CanOtherPayScrollUp = false;
				}
			}
		}

		private void OtherPayList_ScrollUp(object sender, RoutedEventArgs e)
		{
			var scrollViewer = svOtherPay.GetDescendantByType(typeof(ScrollViewer)) as ScrollViewer;
			if (scrollViewer != null)
			{
				var firstButton = wpOtherPay.Children.OfType<Button>().FirstOrDefault();
				if (firstButton != null)
				{
							// One step is a button height plus its vertical margins. With the
							// buttons built in GetOtherPay that is 52+0+5 = 57. The first button
							// stands for every row because all generated buttons share that size.
							double moveHeight = firstButton.ActualHeight + firstButton.Margin.Top + firstButton.Margin.Bottom;
					scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - moveHeight);
				}
			}
		}

		private void OtherPayList_ScrollDown(object sender, RoutedEventArgs e)
		{
			var scrollViewer = svOtherPay.GetDescendantByType(typeof(ScrollViewer)) as ScrollViewer;
			if (scrollViewer != null)
			{
				var firstButton = wpOtherPay.Children.OfType<Button>().FirstOrDefault();
				if (firstButton != null)
				{
							double moveHeight = firstButton.ActualHeight + firstButton.Margin.Top + firstButton.Margin.Bottom;
					scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + moveHeight);
				}
			}
		}


		public void GetOtherPay()
		{
			List<Database.Model.OtherPay> listOpen = null;
			// Only records that the DAO returns as not deleted and in use get buttons. A null or
			// empty result leaves the panel cleared and empty.
			listOpen = SQLite.Instance().DaoOtherPay.GetNotDeleteAndUseOtherPayInfo();
			wpOtherPay.Children.Clear();
			if (listOpen != null && listOpen.Count > 0)
			{
				foreach (var keyValue in listOpen)
				{
					Button btn = new Button()
					{
						Style = (Style)FindResource("LightGrayButtonStyle"),
						VerticalAlignment = VerticalAlignment.Top,
						Height = 52,
						Margin = new Thickness(2.0, 0, 2.0, 5.0)
					};

					TextBlock textBlock = new TextBlock()
					{
						Text = keyValue.OtherPayName,
						FontSize = 18,
						FontFamily = (FontFamily)FindResource("MainFont_m")
					};
					btn.Content = textBlock;
					btn.Click += btnOther_Click;
					wpOtherPay.Children.Add(btn);
				}
			}
		}
		#endregion

	}
}
