/*
 * On-screen keyboard window that types into one TextBox. A click on any button inside LayoutRoot
 * is routed to a single handler, which chooses an action by the button's Name. It can delete,
 * clear, add a space, switch the mode or append the button's caption. The mode property switches
 * between number, lowercase and uppercase layouts through binding, because Loaded makes the window
 * its own DataContext. When the window loses focus it is hidden rather than closed, so the same
 * instance can be shown again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using NordeRia.Service;

namespace NordeRia.Controls
{
	public partial class PCKeyBoard1 : NewWindow
	{
		private TextBox m_input;
		private int m_mode;
		private string m_title;
		private string m_Tips;
		public decimal cnum;
		public virtual TextBox input
		{
			get { return m_input; }
			set
			{
				m_input = value;
				NotifyPropertyChanged("input");
			}
		}

		public virtual int mode
		{
			get { return m_mode; }
			set
			{
				m_mode = value;
				NotifyPropertyChanged("mode");
			}
		}

		public virtual string title
		{
			get { return m_title; }
			set
			{
				m_title = value;
				NotifyPropertyChanged("title");
			}
		}

		public virtual string Tips
		{
			get { return m_Tips; }
			set
			{
				m_Tips = value;
				NotifyPropertyChanged("Tips");
			}
		}


		/// <summary>
		/// The control is cast to TextBox, so passing any other control throws
		/// InvalidCastException.
		/// </summary>
		public PCKeyBoard1(Control input)
		{
			InitializeComponent();
			this.input = (TextBox)input;
		}
        public PCKeyBoard1()
        {
            // Required to initialize variables
            InitializeComponent();
        }

		
		private void PCKeyBoard_Deactivated(object sender, EventArgs e)
		{
			this.Hide();
		}

		/// <summary>
		/// Unlike NewWindow, which only drags from TopPanel, a press anywhere on this window starts
		/// a drag.
		/// </summary>
		protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
            this.DragMove();
		}


        /// <summary>
        /// Backspace on "12" leaves "1", and on "1" it leaves an empty string. A named key that is
        /// not listed, and any unnamed key, falls to default and appends its Content.
        /// </summary>
        private void LayoutRoot_Click(object sender, RoutedEventArgs e)
		{
			Button button = (e.OriginalSource as Button);
			if (button == null)
			{
				return;
			}
			string controlName = button.Name;
			string content = button.Content.ToString();
            switch (controlName)
			{
                case "keybackspace":
					if (!string.IsNullOrEmpty(input.Text))
					{
						if (input.Text.Length > 1)
						{
							input.Text = input.Text.Substring(0, input.Text.Length - 1);
						}
						else
						{
							input.Text = string.Empty;
						}
					}
					break;
				case "keyclear": input.Clear(); break;
				case "keyOk": PCKeyBoard_Deactivated(null, null); break;
				case "keyblank": input.Text += " "; break;
                // From UpLetter this goes to Number, because only Number is tested.
                case "keytrans":
                    if (mode == (int)EnumHelper.EnumKeyBoardType.Number)
                    {
                        mode = (int)EnumHelper.EnumKeyBoardType.Letter;
                    }
                    else
                    {
                        mode = (int)EnumHelper.EnumKeyBoardType.Number;
                    }
                    break;
                // In Number mode this key types its caption instead of changing case.
                case "keylet":
					if (mode == (int)EnumHelper.EnumKeyBoardType.Letter)
					{
						mode = (int)EnumHelper.EnumKeyBoardType.UpLetter;
					}
					else if (mode == (int)EnumHelper.EnumKeyBoardType.UpLetter)
					{
						mode = (int)EnumHelper.EnumKeyBoardType.Letter;
					}
					else
					{
						input.Text += content;
					}
                    break;
				default:
					input.Text += content;
					break;
            }
		}

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
			this.DataContext = this;
			// Every time the window loads, it starts in number mode.
			this.mode = (int)EnumHelper.EnumKeyBoardType.Number;
        }

		/// <summary>
		/// Places the window to the right of the input, with bottom edges lined up. For an input at
		/// screen (100, 500) that is 150 by 30, and a window 300 high, Left becomes 250 and Top
		/// becomes 500 + 30 - 300 = 230.
		/// </summary>
		private void AjustPoint()
		{
			//用来计算文本框位置的，得到控件在窗体中左上角端点位置，然后根据这个位置加上控件的actualWidth，为宽度加值是为了让窗体出现在文本框的右侧
			Point point=new Point(input.PointToScreen(new Point(0,0)).X+input.ActualWidth,
				input.PointToScreen(new Point(0, 0)).Y- this.ActualHeight+input.ActualHeight);
			
			this.Left = point.X;
			this.Top = point.Y;
			var po =this.PointToScreen(point);

		}
    }
}
