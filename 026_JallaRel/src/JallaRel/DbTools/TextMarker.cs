/*
 * Holds a marker's type, span, tooltip, validity flag and the editor-side object that stands for
 * it, which is assigned from outside through NativeObject. Changing MarkerType on a line-style
 * marker swaps that object for a new line style in the editor's source, while bookmark and
 * wave-line markers refuse the change. Priority ranks the types for sorting, and Delete hands the
 * marker back to its editor for removal.
 */
namespace JallaRel.DbTools
{
	using System;
	using System.Drawing;
	
	/// <summary>
	/// Wraps one editor marker over a text span and maps its type onto one of three VelneNo kinds;
	/// the kind is fixed at construction and decides whether the type can change later.
	/// </summary>
	internal class TextMarker : ITextMarker
	{
		private EditorBase _textEditor;
		private TextMarkerType _markerType;
		private VelneNoMarkerType _velneNoMarkerType;

		private Rectangle _textSpan;
		private string _toolTip;

		private object _nativeObject;
		private bool _valid;

		public TextMarker(EditorBase textEditor, TextMarkerType markerType, Rectangle textSpan)
		{
			_textEditor = textEditor;
			_markerType = markerType;
			_textSpan = textSpan;
			_valid = true;

			// Disabled bookmarks become VelneNo bookmarks, wave types become wave lines, and every
			// other type, including enabled bookmarks, becomes a line style.
			switch (markerType)
			{
				case TextMarkerType.BookmarkDisabled:
					_velneNoMarkerType = VelneNoMarkerType.Bookmark;
					break;
					
				case TextMarkerType.WaveErrorLine:
				case TextMarkerType.WaveInformationLine:
				case TextMarkerType.WaveWarningLine:
					_velneNoMarkerType = VelneNoMarkerType.WaveLine;
					break;

				default:
					_velneNoMarkerType = VelneNoMarkerType.LineStyle;
					break;
			}
		}

		public bool IsValid
		{
			get { return _valid; }
			set  { _valid = value; }
		}

		public TextMarkerType MarkerType
		{
			get 
			{
				return _markerType;
			}
			set 
			{
				// Setting the current value does nothing, even on markers whose type cannot
				// change.
				if (_markerType != value)
				{
					if (_velneNoMarkerType == VelneNoMarkerType.LineStyle)
					{
						// Stored first because Priority, read below for the new line style,
						// depends on the new type.
						_markerType = value;

						VelneNo.Editor.ITextSource source = _textEditor.Source;

						// Finds the existing line style by reference to _nativeObject. If it is
						// not in the list, only the stored type changes and the source is left
						// untouched.
						for (int i = 0; i < source.LineStyles.Count; i++)
						{
							if (_nativeObject == source.LineStyles[i])
							{
								// The try/finally makes sure EndUpdate always pairs with
								// BeginUpdate, even if building or storing the style throws.
								source.BeginUpdate(VelneNo.Syntax.UpdateReason.Other);

								try
								{
									// The style is looked up by the enum member's name, so the
									// editor's line style names must match the TextMarkerType
									// names. The line comes from TextSpan.Y.
									VelneNo.Editor.LStyle newStyle = new VelneNo.Editor.LStyle(TextSpan.Y,
										-1, _textEditor.LinesStyles.IndexOfName(value.ToString()), Priority, null);

									_nativeObject = newStyle;

									source.LineStyles[i] = newStyle;
									source.State |= VelneNo.Editor.NotifyState.BookMarkChanged;

									source.LinesChanged(newStyle.Line, newStyle.Line);
								}
								finally
								{
									source.EndUpdate();
								}

								break;
							}
						}
					}
					else
					{
						throw new InvalidOperationException("Cannot change this marker type.");
					}
				}
			}
		}

		internal VelneNoMarkerType VelneNoMarkerType
		{
			get 
			{
				return _velneNoMarkerType;
			}
		}

		public object NativeObject
		{
			get
			{
				return _nativeObject;
			}

			set 
			{
				_nativeObject = value;
			}
		}

		public int Priority
		{
			get
			{
				switch (_markerType)
				{
					case TextMarkerType.Error:
						return 90;
					case TextMarkerType.BookmarkDisabled:
						return 80;
					case TextMarkerType.WaveInformationLine:
						return 70;
					case TextMarkerType.WaveErrorLine:
						return 60;
					case TextMarkerType.WaveWarningLine:
						return 50;
					case TextMarkerType.SelectedLine:
					case TextMarkerType.ExecutionPointer:
					case TextMarkerType.BreakpointExecutionPointer:
						return 40;
					case TextMarkerType.Bookmark:
						return 30;
					case TextMarkerType.Breakpoint:
						return 20;
				}

				// Any type not listed gets 100, the highest rank.
				return 100;
			}
		}

		public Rectangle TextSpan
		{
			get { return _textSpan; }
			set  { _textSpan = value; }
		}

		public string ToolTip
		{
			get { return _toolTip; }
			set  { _toolTip = value; }
		}

		public void Delete()
		{
			_textEditor.InternalDeleteMarker(this);
		}
	}
}
