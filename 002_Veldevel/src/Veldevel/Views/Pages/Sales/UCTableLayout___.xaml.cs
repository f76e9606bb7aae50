/*
 * Implements a table tile variant with the same select-then-drag flow, but with no canvas bounds,
 * grid snapping or saving. While dragging, its offset is the pointer's total movement since mouse
 * down added to PrevX/PrevY, which are stored on release. Release outside the tile's rectangle
 * deselects it. Release inside toggles it and, without Shift, deselects other tiles of this type
 * on the canvas. Selection shows as a red background.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Veldevel.Views.Pages.Sales
{
	/// <summary>
	/// UCTableLayout___.xaml の相互作用ロジック
	/// </summary>
	public partial class UCTableLayout___ : UserControl
	{
		private Canvas Layout;
		private double LayoutHeight;
		private double LayoutWidth;

		private bool IsDragging = false;
		private Point ClickPosition;
		public double PrevX { get; set; }
		public double PrevY { get; set; }
		public UCTableLayout___()
		{
			InitializeComponent();
			this.MouseLeftButtonDown += Control_MouseLeftButtonDown;
			this.MouseLeftButtonUp += Control_MouseLeftButtonUp;
			this.MouseMove += Control_MouseMove;
		}

		public UCTableLayout___(Canvas canvas)
		{
			Layout = canvas;
			LayoutHeight = canvas.ActualHeight;
			LayoutWidth = canvas.ActualWidth;
			InitializeComponent();
			this.MouseLeftButtonDown += Control_MouseLeftButtonDown;
			this.MouseLeftButtonUp += Control_MouseLeftButtonUp;
			this.MouseMove += Control_MouseMove;
		}

		//コントロールをクリックした時の処理
		private void Control_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (isSelected)
			{
				IsDragging = true;
			}
			else
			{
				IsDragging = false;
			}
					UserControl control = sender as UserControl;
					// Captured once per press and not updated while moving, so MouseMove adds the
					// total movement since the press to the last drop position.
					ClickPosition = e.GetPosition(this.Parent as UIElement);
					// マウスを補足する
					control.CaptureMouse();
		}
		//クリックを離したときの処理
		private void Control_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			IsDragging = false;
			UserControl control = sender as UserControl;
					// RenderTransform が TranslateTransform のインスタンスか確認
					TranslateTransform translateTransform = control.RenderTransform as TranslateTransform;

							ValidateTransform(translateTransform);

							if (translateTransform != null)
							{
								// The drop position becomes the baseline for the next drag and for
								// the hit test below.
								PrevX = translateTransform.X;
								PrevY = translateTransform.Y;
							}
							// マウスの補足を解除する
							control.ReleaseMouseCapture();

			Point click = e.GetPosition(this.Parent as UIElement);
			// Hit test against the tile's rectangle placed at PrevX/PrevY in parent coordinates.
			// For example, with PrevX 100 and width 80, a release at X 190 is outside and
			// deselects the tile.
			if (click.X > (PrevX + this.ActualWidth) || click.X < PrevX ||
				click.Y > (PrevY + this.ActualHeight) || click.Y < PrevY)
			{
				Deselect();
			}
			else
			{
				if(Keyboard.IsKeyDown(Key.LeftShift) ||Keyboard.IsKeyDown(Key.RightShift))
				{

				}
				else
				{
					// 他のUCTableLayoutの選択を解除
					foreach (UIElement element in ((Canvas)this.Parent).Children)
					{
						if (element is UCTableLayout___ tableLayout && tableLayout != this)
						{
							tableLayout.Deselect();
						}
					}
				}
				ToggleSelect();
			}
		}
		//ドラックで移動処理
		private void Control_MouseMove(object sender, MouseEventArgs e)
		{
			UserControl control = sender as UserControl;
			if (IsDragging && control != null)
			{
				// 親のUIElementに対してマウス位置を取得
				Point position = e.GetPosition(this.Parent as UIElement);

				// RenderTransform が TranslateTransform のインスタンスであるか確認
				TranslateTransform translateTransform = control.RenderTransform as TranslateTransform;
				if (translateTransform == null)
				{
					// TranslateTransform がない場合は新しく設定
					translateTransform = new TranslateTransform();
					control.RenderTransform = translateTransform;
				}

				// マウス移動量を位置に設定
				translateTransform.X = position.X - ClickPosition.X;
				translateTransform.Y = position.Y - ClickPosition.Y;
				translateTransform.X += PrevX;
				translateTransform.Y += PrevY;
			}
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
			// Red when selected, transparent otherwise.
			this.Background = isSelected ? Brushes.Red : Brushes.Transparent;
		}
	}
}
