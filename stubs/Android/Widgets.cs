// Stand-in for the Android platform's Android.Widget (text fields, buttons, lists, adapters, date
// picker, layouts) on this host: not Android itself. Only what the app calls.
using System;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public class FrameLayout : ViewGroup
	{
	}

	public class LinearLayout : ViewGroup
	{
	}

	public class RelativeLayout : ViewGroup
	{
	}

	public class ScrollView : FrameLayout
	{
	}

	public class ImageView : View
	{
	}

	public class ImageButton : ImageView
	{
		public ImageButton()
		{
			Clickable = true;
		}
	}

	/// <summary>
	/// Text. Setting it, like typing, passes the input filters and raises TextChanged.
	/// </summary>
	public class TextView : View
	{
		private string _text = "";
		private IInputFilter[] _filters = new IInputFilter[0];

		internal int Selection;

		public enum BufferType
		{
			Normal = 0
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public event EventHandler<EditorActionEventArgs> EditorAction;

		public string Text
		{
			get { return _text; }
			set
			{
				var text = value ?? "";
				foreach (var filter in _filters)
					text = filter.FilterFormatted(text, "") ?? text;
				_text = text;
				Selection = 0;
				TextChanged?.Invoke(this, new TextChangedEventArgs());
			}
		}

		public string Hint { get; set; }

		/// <summary>
		/// Styled hint text; the styles are not kept.
		/// </summary>
		public string HintFormatted
		{
			set { Hint = value; }
		}

		public InputTypes InputType { get; set; }

		public LinkMovementMethod MovementMethod { get; set; }

		public void SetText(string text)
		{
			Text = text;
		}

		public void SetText(string text, BufferType type)
		{
			Text = text;
		}

		public void SetTextColor(Color color)
		{
		}

		public void SetHintTextColor(Color color)
		{
		}

		public void SetFilters(IInputFilter[] filters)
		{
			_filters = filters;
		}

		/// <summary>
		/// The IME's action key (Done): the EditorAction handlers (handled unless they say not),
		/// else it closes the keyboard.
		/// </summary>
		public void OnEditorAction(ImeAction actionCode)
		{
			var handler = EditorAction;
			if (handler != null)
			{
				var args = new EditorActionEventArgs(true, actionCode);
				handler(this, args);
				if (args.Handled)
					return;
			}
			DeviceHost.SetKeyboard(false);
		}

		/// <summary>
		/// One character from the keyboard at the caret: the keyboard of the input type, then the
		/// input filters, then TextChanged.
		/// </summary>
		internal void Type(char c)
		{
			if (InputType == InputTypes.ClassNumber && !char.IsDigit(c))
				return;
			var source = c.ToString();
			foreach (var filter in _filters)
				source = filter.FilterFormatted(source, _text) ?? source;
			if (source.Length == 0)
				return;
			_text = _text.Insert(Selection, source);
			Selection += source.Length;
			TextChanged?.Invoke(this, new TextChangedEventArgs());
		}

		/// <summary>
		/// Del (the only key here) deletes the character before the caret.
		/// </summary>
		internal override void OnKey(KeyEvent e)
		{
			if (e.Action != KeyEventActions.Down || Selection == 0)
				return;
			Selection--;
			_text = _text.Remove(Selection, 1);
			TextChanged?.Invoke(this, new TextChangedEventArgs());
		}

		internal bool IsPassword
		{
			get { return (InputType & InputTypes.TextVariationPassword) != 0; }
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId)
			{
				Handled = handled;
				ActionId = actionId;
			}

			public bool Handled { get; set; }

			public ImeAction ActionId { get; private set; }
		}
	}

	public class EditText : TextView
	{
		public EditText()
		{
			Clickable = true;
		}

		public int SelectionStart
		{
			get { return Selection; }
		}

		public void SetSelection(int index)
		{
			Selection = index;
		}
	}

	public class Button : TextView
	{
		public Button()
		{
			Clickable = true;
		}
	}

	public class CompoundButton : Button
	{
		private bool _checked;

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
				var group = Parent as RadioGroup;
				if (value && group != null)
					group.Check(this);
			}
		}

		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		public override void PerformClick()
		{
			Toggle();
			base.PerformClick();
		}

		public class CheckedChangeEventArgs : EventArgs
		{
		}
	}

	public class CheckBox : CompoundButton
	{
	}

	/// <summary>
	/// A tap checks it; only another button of its group unchecks it.
	/// </summary>
	public class RadioButton : CompoundButton
	{
		public override void Toggle()
		{
			if (!Checked)
				Checked = true;
		}
	}

	public class RadioGroup : LinearLayout
	{
		internal void Check(View checkedButton)
		{
			foreach (var button in Children.OfType<RadioButton>().Where(b => b != checkedButton && b.Checked))
				button.Checked = false;
		}
	}

	/// <summary>
	/// A date; the runner's date command sets it as a user would.
	/// </summary>
	public class DatePicker : FrameLayout
	{
		private DateTime _date = DateTime.Today;

		public DateTime DateTime
		{
			get { return _date; }
			set { _date = value.Date; }
		}
	}

	public enum ChoiceMode
	{
		Single = 1
	}

	public abstract class BaseAdapter : Java.Lang.Object
	{
		internal event Action Changed;

		public abstract int Count { get; }

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public void NotifyDataSetChanged()
		{
			Changed?.Invoke();
		}
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
	}

	public abstract class AdapterView : ViewGroup
	{
		public event EventHandler<ItemClickEventArgs> ItemClick;

		/// <summary>
		/// A tap on row position.
		/// </summary>
		internal void ClickRow(int position)
		{
			ItemClick?.Invoke(this, new ItemClickEventArgs(position));
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; private set; }
		}
	}

	/// <summary>
	/// A list whose rows the adapter draws (GetView) at the next layout: after the adapter is set,
	/// changed or the views invalidated. All rows are on screen.
	/// </summary>
	public class ListView : AdapterView
	{
		private BaseAdapter _adapter;
		private bool _dirty;

		public BaseAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				if (_adapter != null)
					_adapter.Changed -= InvalidateViews;
				_adapter = value;
				_adapter.Changed += InvalidateViews;
				RemoveAllViews();
				_dirty = true;
			}
		}

		public ChoiceMode ChoiceMode { get; set; }

		/// <summary>
		/// All rows are on screen, the first at the top.
		/// </summary>
		public int FirstVisiblePosition
		{
			get { return 0; }
		}

		/// <summary>
		/// The view of row index.
		/// </summary>
		public View GetChildAt(int index)
		{
			Layout();
			return Children[index];
		}

		public void InvalidateViews()
		{
			_dirty = true;
		}

		/// <summary>
		/// Draws the rows again, each into the view it had (GetView's convertView).
		/// </summary>
		internal void Layout()
		{
			if (!_dirty)
				return;
			_dirty = false;
			var old = Children.ToList();
			RemoveAllViews();
			for (int i = 0; i < _adapter.Count; i++)
				AddView(_adapter.GetView(i, i < old.Count ? old[i] : null, this));
		}
	}
}
