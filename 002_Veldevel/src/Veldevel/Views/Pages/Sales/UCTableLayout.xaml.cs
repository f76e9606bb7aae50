/*
 * Implements a table tile on a layout canvas: click to select it, then once it is selected drag it
 * inside the canvas bounds. Mouse down starts a drag only for a selected tile and captures the
 * mouse. Mouse move shifts the tile's TranslateTransform by the pointer delta, clamped to the
 * canvas. Button up snaps the tile to an 8-unit grid, writes LocationX/Y into the bound TableInfo
 * and saves it through the table or golf-table DAO depending on shop type, then updates selection.
 * Selection is mirrored into TableInfo.TableType so the bound view can show it.
 */
using Veldevel.Database;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Veldevel.ViewModel;

namespace Veldevel.Views.Pages.Sales
{
	/// <summary>
	/// UCTableLayout.xaml の相互作用ロジック
	/// </summary>
	public partial class UCTableLayout : UserControl
	{
		/// <summary>
		/// The canvas whose current size bounds dragging. Only the Canvas constructor sets it.
		/// </summary>
		private Canvas Layout;
		private double LayoutHeight;
		private double LayoutWidth;

		private bool IsDragging = false;
		/// <summary>
		/// Pointer position in parent coordinates at the last mouse down or move. Each move applies
		/// the difference from it and then overwrites it, so movement accumulates step by step.
		/// </summary>
		private Point ClickPosition;
		/// <summary>
		/// Snapped position after the last drop. Button up compares against it to tell whether the
		/// tile actually moved.
		/// </summary>
		public double PrevX { get; set; }
		public double PrevY { get; set; }
		public UCTableLayout()
		{
			InitializeComponent();
			this.MouseLeftButtonDown += Control_MouseLeftButtonDown;
			this.MouseLeftButtonUp += Control_MouseLeftButtonUp;
			this.MouseMove += Control_MouseMove;
		}

		public UCTableLayout(Canvas canvas)
		{
			Layout = canvas;
			LayoutHeight = canvas.ActualHeight;
			LayoutWidth = canvas.ActualWidth;
			InitializeComponent();
			this.MouseLeftButtonDown += Control_MouseLeftButtonDown;
			this.MouseLeftButtonUp += Control_MouseLeftButtonUp;
			this.MouseMove += Control_MouseMove;
		}

		#region レイアウトの枠内だけ動かせる機能
		//ドラックで移動処理
		private void Control_MouseMove(object sender, MouseEventArgs e)
		{

			UserControl control = sender as UserControl;
			if (IsDragging && control != null)
			{
				// 親のUIElementに対してマウス位置を取得
				Point position = e.GetPosition(this.Parent as UIElement);

				Point relativePosition = e.GetPosition(this); // コントロール自体の相対位置を取得
				// RenderTransform が TranslateTransform のインスタンスであるか確認
				TranslateTransform translateTransform = control.RenderTransform as TranslateTransform;
				if (translateTransform == null)
				{
					// TranslateTransform がない場合は新しく設定
					translateTransform = new TranslateTransform();
					control.RenderTransform = translateTransform;
				}

				// マウス移動量を計算
				double deltaX = position.X - ClickPosition.X;
				double deltaY = position.Y - ClickPosition.Y;

				// 新しい位置を設定
				double newX = translateTransform.X + deltaX;
				double newY = translateTransform.Y + deltaY;
				// The canvas size is re-read on every move, so the current size is used rather
				// than the size captured at construction.
				LayoutHeight = Layout.ActualHeight;
				LayoutWidth = Layout.ActualWidth;
				// コントロールの位置が親要素の境界を超えないように制限
				newX = Math.Max(0, Math.Min(newX, LayoutWidth - this.ActualWidth));
				newY = Math.Max(0, Math.Min(newY, LayoutHeight - this.ActualHeight));

				// コントロールの位置を更新
				translateTransform.X = newX;
				translateTransform.Y = newY;

				// 次のドラッグのために現在のクリック位置を更新
				ClickPosition = position;
			}
		}
		#endregion

		//コントロールをクリックした時の処理
		private void Control_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Dragging only starts on a tile that was already selected: the first click selects
			// it, and a later press drags it.
			if (isSelected)
			{
				IsDragging = true;
			}
			else
			{
				IsDragging = false;
			}
					UserControl control = sender as UserControl;
					// Recorded in the same parent coordinates that MouseMove uses. Capturing the
					// mouse keeps move and up events coming to this tile even when the pointer
					// leaves it.
					ClickPosition = e.GetPosition(this.Parent as UIElement);
					// マウスを補足する
					control.CaptureMouse();
		}
		//クリックを離したときの処理
		private void Control_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			UserControl control = sender as UserControl;
					TranslateTransform translateTransform = control.RenderTransform as TranslateTransform;

					ValidateTransform(translateTransform);
					if (translateTransform != null && IsDragging)
					{
						IsDragging = false;

						// 移動した場合は選択を解除
						if (PrevX != translateTransform.X || PrevY != translateTransform.Y)
						{
							isSelected = false;
						}

						// グリッドサイズは8px
						double gridSize = 8.0;

						// グリッドに吸着するように位置を調整
						translateTransform.X = translateTransform.X - (translateTransform.X % gridSize);
						translateTransform.Y = translateTransform.Y - (translateTransform.Y % gridSize);

						PrevX = translateTransform.X;
						PrevY = translateTransform.Y;

						((TableInfo)this.DataContext).LocationX = translateTransform.X.ToString();
						((TableInfo)this.DataContext).LocationY = translateTransform.Y.ToString();
						// Shoptype 1 saves through the table DAO and 2 through the golf-table DAO.
						// Any other value updates TableInfo in memory only.
						if( PosMain.Instance().system.Shoptype == 1)
						{
							SQLite.Instance().DaoTable.UdateTableInfo((TableInfo)this.DataContext);
						}
						else if( PosMain.Instance().system.Shoptype == 2)
						{
							SQLite.Instance().DaoGolfTable.UdateTableInfo((TableInfo)this.DataContext);
						}
					}
				// マウスの補足を解除する
				control.ReleaseMouseCapture();
			// シフトキーが押されている場合は、他のUCTableLayoutの選択を解除しない
			if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
			{
				
			}
			else
			{
				// 他のUCTableLayoutの選択を解除
				foreach (UIElement element in ((Canvas)this.Parent).Children)
				{
					if (element is UCTableLayout tableLayout && tableLayout != this)
					{
						tableLayout.Deselect();
					}
				}
			}
			ToggleSelect();
		}

		private void ValidateTransform(TranslateTransform transform)
		{
		}


		private bool isSelected = false;
		public void ToggleSelect()
		{
			isSelected = !isSelected;
			UpdateVisualState();
		}

		public void Select()
		{
			isSelected = true;
			UpdateVisualState();
		}

		public void Deselect()
		{
			isSelected = false;
			UpdateVisualState();
		}

		public bool IsSelected()
		{
			return isSelected;
		}

		private void UpdateVisualState()
		{
			// In Setting mode the bottom border is collapsed. Nothing here makes it visible again.
			if (((TableInfo)this.DataContext).TableMode == TableMode.Setting)
			{
				this.borderBottom.Visibility = Visibility.Collapsed;
			}
			// A selected tile is shown as TableType.Set, an unselected one as Empty.
			TableType state = isSelected ? TableType.Set : TableType.Empty;
			((TableInfo)this.DataContext).TableType = state;

		}
	}
}
