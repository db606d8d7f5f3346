// Stand-in for the Android platform's Android.Widget (text fields, buttons, lists, adapters, date
// picker, layouts) on this host: not Android itself. Only what the app calls.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context)
		{
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context)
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

		public TextView(Context context) : base(context)
		{
		}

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
				{
					var filtered = filter.FilterFormatted(new CharSequence(text), 0, text.Length, new CharSequence(""), 0, 0);
					if (filtered != null)
						text = filtered.ToString();
				}
				_text = text;
				Selection = 0;
				TextChanged?.Invoke(this, new TextChangedEventArgs());
			}
		}

		public string Hint { get; set; }

		public ICharSequence HintFormatted
		{
			get { return Hint == null ? null : new CharSequence(Hint); }
			set { Hint = value == null ? null : value.ToString(); }
		}

		public InputTypes InputType { get; set; }

		public IMovementMethod MovementMethod { get; set; }

		internal Color TextColor;

		public void SetText(string text)
		{
			Text = text;
		}

		public void SetText(ICharSequence text, BufferType type)
		{
			Text = text == null ? null : text.ToString();
		}

		public void SetTextColor(Color color)
		{
			TextColor = color;
		}

		public void SetHintTextColor(Color color)
		{
		}

		public void SetFilters(IInputFilter[] filters)
		{
			_filters = filters ?? new IInputFilter[0];
		}

		/// <summary>
		/// The IME's action key: the EditorAction handlers (handled unless they say not), else Done
		/// closes the keyboard.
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
			if (actionCode == ImeAction.Done)
				DeviceHost.SetKeyboard(false);
		}

		/// <summary>
		/// One character from the keyboard at the caret: the keyboard of the input type, then the
		/// input filters, then TextChanged.
		/// </summary>
		internal void Type(char c)
		{
			var inputClass = (int)InputType & 0x0f;
			if (inputClass == (int)InputTypes.ClassNumber && !char.IsDigit(c))
				return;
			if (inputClass == (int)InputTypes.ClassText && (InputType & InputTypes.TextFlagCapCharacters) != 0)
				c = char.ToUpperInvariant(c);
			var source = c.ToString();
			int at = Math.Min(Selection, _text.Length);
			foreach (var filter in _filters)
			{
				var filtered = filter.FilterFormatted(new CharSequence(source), 0, source.Length, new CharSequence(_text), at, at);
				if (filtered != null)
					source = filtered.ToString();
			}
			if (source.Length == 0)
				return;
			_text = _text.Insert(at, source);
			Selection = at + source.Length;
			TextChanged?.Invoke(this, new TextChangedEventArgs());
		}

		/// <summary>
		/// Del deletes the character before the caret.
		/// </summary>
		internal override void OnKey(KeyEvent e)
		{
			if (e.Action != KeyEventActions.Down || e.KeyCode != Keycode.Del || Selection == 0 || _text.Length == 0)
				return;
			int at = Math.Min(Selection, _text.Length) - 1;
			_text = _text.Remove(at, 1);
			Selection = at;
			TextChanged?.Invoke(this, new TextChangedEventArgs());
		}

		internal bool IsPassword
		{
			get { return ((int)InputType & 0xff0) == (int)InputTypes.TextVariationPassword; }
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
		public EditText(Context context) : base(context)
		{
			Clickable = true;
		}

		public int SelectionStart
		{
			get { return Selection; }
		}

		public void SetSelection(int index)
		{
			if (index < 0 || index > Text.Length)
				throw new IndexOutOfRangeException("setSelection " + index + " is out of bounds");
			Selection = index;
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
			Clickable = true;
		}
	}

	public class CompoundButton : Button
	{
		private bool _checked;

		public CompoundButton(Context context) : base(context)
		{
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
				var group = Parent as RadioGroup;
				if (value && group != null && this is RadioButton)
					group.Check(this);
			}
		}

		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; private set; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context)
		{
		}
	}

	/// <summary>
	/// A tap checks it; only another button of its group unchecks it.
	/// </summary>
	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context)
		{
		}

		public override void Toggle()
		{
			if (!Checked)
				Checked = true;
		}
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context)
		{
		}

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

		public DatePicker(Context context) : base(context)
		{
		}

		public DateTime DateTime
		{
			get { return _date; }
			set { _date = value.Date; }
		}
	}

	public enum ChoiceMode
	{
		None = 0,
		Single = 1
	}

	public interface IListAdapter
	{
		int Count { get; }

		long GetItemId(int position);

		View GetView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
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
		protected AdapterView(Context context) : base(context)
		{
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;

		internal void RaiseItemClick(int position)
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
		private IListAdapter _adapter;
		private bool _dirty;

		public ListView(Context context) : base(context)
		{
		}

		public IListAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				var old = _adapter as BaseAdapter;
				if (old != null)
					old.Changed -= InvalidateViews;
				_adapter = value;
				var adapter = value as BaseAdapter;
				if (adapter != null)
					adapter.Changed += InvalidateViews;
				RemoveAllViews();
				_dirty = true;
			}
		}

		public ChoiceMode ChoiceMode { get; set; }

		public override int ChildCount
		{
			get
			{
				Layout();
				return base.ChildCount;
			}
		}

		public override View GetChildAt(int index)
		{
			Layout();
			return base.GetChildAt(index);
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
			for (int i = 0; _adapter != null && i < _adapter.Count; i++)
			{
				var row = _adapter.GetView(i, i < old.Count ? old[i] : null, this);
				if (row.Parent != null)
					((ViewGroup)row.Parent).RemoveView(row);
				AddView(row);
			}
		}

		internal void ClickRow(int position)
		{
			RaiseItemClick(position);
		}
	}
}
