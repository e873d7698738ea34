/*
 * Lets the user edit when a MySQL event runs, and reads and writes the schedule fields of the
 * event being edited. LoadToControls picks a start mode, an end mode and one of five recurrence
 * patterns from the event's stored interval and quantity. UpdatePatternControls then converts that
 * interval into the chosen pattern editor's units. Handlers copy each user edit straight back into
 * the event and raise OnDbObjectChanged, using the internalUpdate flag and the inherited loading
 * flag to ignore changes the page makes itself. BeforeApplyChanges checks that the chosen pattern
 * is complete, then moves the start date forward to the first day that matches the pattern.
 */
using System;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MysqlEventIntervalEditorPage : EditorPage
	{
		/// <summary>
		/// Holds every start, end and pattern editor this page drives. It is created in
		/// InitializeComponent.
		/// </summary>
		private MySqlEventRecurrenceControl recurrenceControl;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set while the page itself writes to the editors, so the handlers' own change events do
		/// not write those values back into the event.
		/// </summary>
		bool internalUpdate = false;

		/// <summary>
		/// Contructor.
		/// </summary>
		public MysqlEventIntervalEditorPage(DbObjectEditor editor) : base(editor)
		{
			// Must come first, because every line below attaches to child controls of
			// recurrenceControl, which do not exist until this call.
			InitializeComponent();

			// Restricts the custom interval editor to the units listed by the helper.
			recurrenceControl.edCustomInterval.SupportedFormats = MySqlDateTimeFormatsHelper.EventSupportedFormats;

            recurrenceControl.mySqlSetTimeStarts.DateTimeChanged += new EventHandler(mySqlSetTimeEventStart_DateTimeChanged);
			// One handler serves a whole group of radio buttons; it acts only for the button that
			// became checked, since unchecking its sibling also raises CheckedChanged.
			EventHandler eventHandler = new EventHandler(rbEventStarts_CheckedChanged);
			recurrenceControl.rbStartsImmediately.CheckedChanged += eventHandler;
			recurrenceControl.rbStartsAt.CheckedChanged += eventHandler;

            recurrenceControl.mySqlSetTimeEnds.DateTimeChanged += new EventHandler(mySqlSetTimeEventEnd_DateTimeChanged);
			eventHandler = new EventHandler(rbEventEnds_CheckedChanged);
			recurrenceControl.rbEndsNoDate.CheckedChanged += eventHandler;
			recurrenceControl.rbEndsAfter.CheckedChanged += eventHandler;
			recurrenceControl.rbEndsAt.CheckedChanged += eventHandler;


			// The five pattern buttons share one handler, which reloads the newly chosen editor
			// from the event's current interval.
			eventHandler = new EventHandler(rbRecurrenceType_CheckedChanged);
			recurrenceControl.rbCustomInterval.CheckedChanged += eventHandler;
			recurrenceControl.rbDaily.CheckedChanged += eventHandler;
			recurrenceControl.rbWeekly.CheckedChanged += eventHandler;
			recurrenceControl.rbMonthly.CheckedChanged += eventHandler;
			recurrenceControl.rbYearly.CheckedChanged += eventHandler;

            // Each pattern editor writes its own quantity back to the event as soon as it changes.
            recurrenceControl.edCustomInterval.PatternChanged += new EventHandler(edCustomInterval_PatternChanged);
            recurrenceControl.mySqlRecurrenceDaily.PatternChanged += new EventHandler(mySqlRecurrenceDaily_PatternChanged);
            recurrenceControl.mySqlRecurrenceWeekly.PatternChanged += new EventHandler(mySqlRecurrenceWeekly_PatternChanged);
            recurrenceControl.mySqlRecurrenceMonthly.PatternChanged += new EventHandler(mySqlRecurrenceMonthly_PatternChanged);
            recurrenceControl.mySqlRecurrenceYearly.PatternChanged += new EventHandler(mySqlRecurrenceYearly_PatternChanged);

			// The delay box opens a dialog rather than accepting typed text.
			recurrenceControl.edDelayInterval.ButtonClick += new ButtonPressedEventHandler(editEventDelayInterval_ButtonClick);
		}

		#region Dispose implementation

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Properties

		private MySqlEvent LocalEvent
		{
			// Throws InvalidCastException if the page is ever given an object that is not a
			// MySqlEvent.
			get { return (MySqlEvent)LocalObject; }
		}

		#endregion

		#region Loading
		
		public override void LoadToControls(DbObject localObject)
		{
			// The base call runs first so that LocalObject refers to the object being loaded
			// before it is read below.
			base.LoadToControls(localObject);


			MySqlEvent myEvent = (MySqlEvent)LocalObject;

			// One-time events have no recurrence pattern or end, so both groups are hidden for
			// them.
			recurrenceControl.gbRecurrence.Visible = recurrenceControl.gbEnds.Visible = myEvent.Recurrent;

			if (myEvent.Recurrent)
			{
				if (myEvent.StartsImmediately)
				{
					recurrenceControl.rbStartsImmediately.Checked = true;
				}
				else
				{
					recurrenceControl.rbStartsAt.Checked = true;
				}
				recurrenceControl.mySqlSetTimeStarts.DateTime = myEvent.Starts;
				recurrenceControl.mySqlSetTimeStarts.Enabled = !myEvent.StartsImmediately;

				// EndsImmediately covers two choices: with no delay intervals it means no end
				// date, and with at least one it means "ends after" that delay. The ends handler
				// sets the flag the same way.
				if (myEvent.EndsImmediately && myEvent.EndsInterval.Count == 0)
				{
					recurrenceControl.rbEndsNoDate.Checked = true;
				}
				else if (myEvent.EndsImmediately && myEvent.EndsInterval.Count > 0)
				{
					recurrenceControl.rbEndsAfter.Checked = true;
				}
				else
				{
					recurrenceControl.rbEndsAt.Checked = true;
				}
				recurrenceControl.mySqlSetTimeEnds.DateTime = myEvent.Ends;
				// The delay text and end date are always filled, even when unused, so switching
				// radio buttons later shows the stored values.
				recurrenceControl.edDelayInterval.Text = myEvent.EndsInterval.Intervals;
				recurrenceControl.mySqlSetTimeEnds.Enabled = recurrenceControl.rbEndsAt.Checked;
				recurrenceControl.edDelayInterval.Enabled = recurrenceControl.rbEndsAfter.Checked;
				// "No end date" can be picked only for an event not yet created, or for one that
				// already has no end.
				recurrenceControl.rbEndsNoDate.Enabled = myEvent.IsNotCreated || ((myEvent.EndsImmediately && myEvent.EndsInterval.Intervals == string.Empty));


				// Gives -1 for an empty or non-numeric interval, so every count-based check below
				// fails and the pattern falls through to custom.
				int intValue = StringToIntDef(myEvent.Interval);

				// Weekly is tested before daily on purpose, because any whole number of weeks is
				// also a whole number of days. For example, 604800 SECOND passes both the weekly
				// and daily second checks, and this order shows it as 1 week, not 7 days.
				if (myEvent.IntervalQuantity == MySqlDateTimeFormats.WEEK || 
					CheckDelay_Weekly(myEvent.IntervalQuantity, intValue) ||
					CheckDelay_7_Hourly(myEvent.IntervalQuantity, intValue) ||
					CheckDelay_7_Monthly(myEvent.IntervalQuantity, intValue) ||
					CheckDelay_7_Yearly(myEvent.IntervalQuantity, intValue))
				{
					// Example: 14 DAY gives 14 % 7 == 0, so it is shown as weekly;
					// UpdatePatternControls then shows 2 weeks.
					recurrenceControl.rbWeekly.Checked = true;
				}
				else if (myEvent.IntervalQuantity == MySqlDateTimeFormats.DAY ||
					CheckDelay_Daily(myEvent.IntervalQuantity, intValue) ||
					CheckDelay_Hourly(myEvent.IntervalQuantity, intValue) ||
					CheckDelay_Minutely(myEvent.IntervalQuantity, intValue) ||
					CheckDelay_Secondly(myEvent.IntervalQuantity, intValue))
				{
					// Example: 48 HOUR gives 48 % 24 == 0 (and 48 % 168 != 0), so it is shown as
					// daily every 2 days.
					recurrenceControl.rbDaily.Checked = true;
				}
				else if ((myEvent.IntervalQuantity == MySqlDateTimeFormats.YEAR && myEvent.Interval == "1") ||
					CheckDelay_Monthly(myEvent.IntervalQuantity, intValue) ||
					CheckDelay_Yearly(myEvent.IntervalQuantity, intValue)
					)
				{
					// The yearly editor holds no count, so only 1 YEAR goes to the yearly pattern.
					// Any other number of years is shown by the monthly check below as months.
					recurrenceControl.rbYearly.Checked = true;
				}
				else if (myEvent.IntervalQuantity == MySqlDateTimeFormats.MONTH ||
					CheckDelay_QuarterlyAsMonthly(myEvent.IntervalQuantity, intValue) ||
					CheckDelay_QuarterlyAsYear(myEvent.IntervalQuantity, intValue))
				{
					// Example: 2 QUARTER is shown as every 6 months.
					recurrenceControl.rbMonthly.Checked = true;
				}
				else
				{
					// Anything that matches no pattern, including non-numeric intervals, keeps its
					// raw value in the custom editor.
					recurrenceControl.rbCustomInterval.Checked = true;
				}

				// Needed here because the radio handlers ignore changes while loading, so they do
				// not fill the pattern editor themselves.
				UpdatePatternControls();
			} 
			else
			{
				// One-time events keep their time in ExecuteAt and ExecuteAtImmediately, but share
				// the same start editor and buttons.
				if (myEvent.ExecuteAtImmediately)
				{
					recurrenceControl.rbStartsImmediately.Checked = true;
				}
				else
				{
					recurrenceControl.rbStartsAt.Checked = true;
				}
				recurrenceControl.mySqlSetTimeStarts.DateTime = myEvent.ExecuteAt;
				recurrenceControl.mySqlSetTimeStarts.Enabled = !myEvent.ExecuteAtImmediately;
			}
		}

		#endregion

		/// <summary>
		/// Weekly, monthly and yearly patterns move Starts to a matching day, so they need an
		/// explicit start time; throwing here stops the apply.
		/// </summary>
		private void FillEventStarts(MySqlEvent curEvent)
		{
			if (curEvent.StartsImmediately)
				throw new DbToolsException(MySqlSR.SetStartTime);
		}

		/// <summary>
		/// Checks the chosen pattern and throws DbToolsException to stop applying. It also moves
		/// the start date to the first day that fits the pattern.
		/// </summary>
		public override void BeforeApplyChanges()
		{
			base.BeforeApplyChanges ();

			MySqlEvent curEvent = LocalEvent;

			if (curEvent.Recurrent)
			{
				if (recurrenceControl.rbCustomInterval.Checked)
				{
					// Tests the event's stored interval; the custom editor's PatternChanged
					// handler keeps that value in step with the editor.
					if (curEvent.Interval == string.Empty)
						throw new DbToolsException(MySqlSR.SetCustomInterval);

					FillEvantInterval(curEvent);
				}
				else if (recurrenceControl.rbDaily.Checked)
				{
					if (!recurrenceControl.mySqlRecurrenceDaily.Completed)
						throw new DbToolsException(MySqlSR.SetDailyPattern);

					FilEventDaily(curEvent);
				}
				else if (recurrenceControl.rbWeekly.Checked)
				{
					FillEventStarts(curEvent);

					if (!recurrenceControl.mySqlRecurrenceWeekly.Completed)
						throw new DbToolsException(MySqlSR.SetWeeklyPattern);

					FillEventWeekly(curEvent);
					
					DayOfWeek dayOfWeek = recurrenceControl.mySqlRecurrenceWeekly.DayOfWeek;

					DateTime ev = curEvent.Starts;

					// Steps forward a day at a time, at most six steps. For example, a Wednesday
					// start with Friday chosen gives a start two days later, with the time of day
					// kept.
					while (ev.DayOfWeek != dayOfWeek)
					{
						try 
						{
							ev = ev.AddDays(1);
						}
						catch(ArgumentException e)
						{
							// AddDays throws once the date would pass DateTime.MaxValue; that is
							// reported as an unusable weekly pattern.
							throw new DbToolsException(MySqlSR.SetWeeklyPattern, e);
						}
					}

					curEvent.Starts = ev;
				}
				else if (recurrenceControl.rbMonthly.Checked)
				{
					FillEventStarts(curEvent);

					if (!recurrenceControl.mySqlRecurrenceMonthly.Completed)
						throw new DbToolsException(MySqlSR.SetMonthlyPattern);
					
					FilEventlMonthly(curEvent);

					int day = recurrenceControl.mySqlRecurrenceMonthly.Day;

					DateTime ev = curEvent.Starts;

					// For a day such as 31, the walk skips months that are too short and stops at
					// the next month that has that day.
					while (ev.Day != day)
					{
						try 
						{
							ev = ev.AddDays(1);
						}
						catch(ArgumentException e)
						{
							throw new DbToolsException(MySqlSR.SetMonthlyPattern, e);
						}
					}

					curEvent.Starts = ev;
				}
				else if (recurrenceControl.rbYearly.Checked)
				{
					FillEventStarts(curEvent);

					if (!recurrenceControl.mySqlRecurrenceYearly.Completed)
						throw new DbToolsException(MySqlSR.SetYearlyPattern);
					
					FillEventYearly(curEvent);

					int day = recurrenceControl.mySqlRecurrenceYearly.Day;
					int month = recurrenceControl.mySqlRecurrenceYearly.Month;

					DateTime ev = curEvent.Starts;

					// Both day and month must match, so a day such as 29 February can take up to
					// several years of steps to reach.
					while (ev.Day != day || ev.Month != month)
					{
						try 
						{
							ev = ev.AddDays(1);
						}
						catch(ArgumentException e)
						{
							throw new DbToolsException(MySqlSR.SetYearlyPattern, e);
						}
					}
					curEvent.Starts = ev;
				}
			}
		}
		private static bool CheckDelay_Secondly(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			// A whole number of days in seconds: 86400 seconds per day. Example: 172800 gives 2
			// days.
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.SECOND && intervalValue % 86400 == 0;
		}

		private static bool CheckDelay_Minutely(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.MINUTE && intervalValue % 1440 == 0;
		}

		private static bool CheckDelay_Hourly(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.HOUR && intervalValue % 24 == 0;
		}
		
		/// <summary>
		/// Counts of weeks, which the daily editor shows as days; it is reached when the user
		/// switches an event held in weeks to Daily.
		/// </summary>
		private static bool CheckDelay_Daily(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.WEEK;
		}

		/// <summary>
		/// A whole number of weeks in seconds: 604800 seconds per week.
		/// </summary>
		private static bool CheckDelay_Weekly(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.SECOND && intervalValue % 604800 == 0;
		}

		/// <summary>
		/// A whole number of weeks in minutes (10080 per week); 328 and 333 do the same for hours
		/// (168) and days (7).
		/// </summary>
		private static bool CheckDelay_7_Hourly(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.MINUTE && intervalValue % 10080 == 0;
		}

		private static bool CheckDelay_7_Monthly(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.HOUR && intervalValue % 168 == 0;
		}

		private static bool CheckDelay_7_Yearly(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.DAY && intervalValue % 7 == 0;
		}

		/// <summary>
		/// Any positive number of quarters, shown in the monthly editor as three times as many
		/// months.
		/// </summary>
		private static bool CheckDelay_QuarterlyAsMonthly(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.QUARTER;
		}

		/// <summary>
		/// Any positive number of years, shown in the monthly editor as twelve times as many
		/// months.
		/// </summary>
		private static bool CheckDelay_QuarterlyAsYear(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalValue > 0 && intervalQuantity == MySqlDateTimeFormats.YEAR;
		}

		/// <summary>
		/// Exactly one year expressed as months; 353 does the same with 4 quarters. A -1 from
		/// StringToIntDef never equals either value.
		/// </summary>
		private static bool CheckDelay_Monthly(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalQuantity == MySqlDateTimeFormats.MONTH && intervalValue == 12;
		}

		private static bool CheckDelay_Yearly(MySqlDateTimeFormats intervalQuantity, int intervalValue)
		{
			return intervalQuantity == MySqlDateTimeFormats.QUARTER && intervalValue == 4;
		}


		/// <summary>
		/// Gives -1, not an exception, for empty or non-digit text; a sign or space also counts as
		/// non-digit.
		/// </summary>
		private static int StringToIntDef(string s)
		{
			if (s.Length == 0)
				return -1;
			for (int i= 0; i< s.Length; i++)
			{
				if (!char.IsDigit(s, i))
					return -1;
			}
			return int.Parse(s);
		}

		void UpdatePatternControls()
		{
			// Set so that setting editor values below does not fire PatternChanged handlers that
			// would write back into the event; finally clears it even if a setter throws.
			internalUpdate = true;
			try
			{
				MySqlEvent curEvent = LocalEvent;
				int intValue = StringToIntDef(curEvent.Interval);
				if (recurrenceControl.rbCustomInterval.Checked)
				{
					recurrenceControl.edCustomInterval.Interval = curEvent.Interval;
					recurrenceControl.edCustomInterval.Format = curEvent.IntervalQuantity;
				}
				else if (recurrenceControl.rbDaily.Checked)
				{
					if (curEvent.IntervalQuantity == MySqlDateTimeFormats.DAY)
					{
						recurrenceControl.mySqlRecurrenceDaily.Interval = curEvent.Interval;
					}
					else if (CheckDelay_Secondly(curEvent.IntervalQuantity, intValue))
					{
						// Each branch divides by the same factor its check tested. For example,
						// 259200 SECOND becomes "3" days.
						recurrenceControl.mySqlRecurrenceDaily.Interval = Convert.ToString(intValue / 86400);
					}
					else if (CheckDelay_Minutely(curEvent.IntervalQuantity, intValue))
					{
						recurrenceControl.mySqlRecurrenceDaily.Interval = Convert.ToString(intValue / 1440);
					}
					else if (CheckDelay_Hourly(curEvent.IntervalQuantity, intValue))
					{
						recurrenceControl.mySqlRecurrenceDaily.Interval = Convert.ToString(intValue / 24);
					}
					else if (CheckDelay_Daily(curEvent.IntervalQuantity, intValue))
					{
						// Example: 2 WEEK shown in the daily editor becomes "14".
						recurrenceControl.mySqlRecurrenceDaily.Interval = Convert.ToString(intValue * 7);
					}
					else
					{
						recurrenceControl.mySqlRecurrenceDaily.ClearEditor();
					}
				}
				else if (recurrenceControl.rbWeekly.Checked)
				{
					if (curEvent.IntervalQuantity == MySqlDateTimeFormats.WEEK)
					{
						recurrenceControl.mySqlRecurrenceWeekly.Interval = curEvent.Interval;
						// The weekday is taken from Starts, which BeforeApplyChanges moved onto
						// the chosen weekday.
						recurrenceControl.mySqlRecurrenceWeekly.DayOfWeek = curEvent.Starts.DayOfWeek;
					}
					else if (CheckDelay_Weekly(curEvent.IntervalQuantity, intValue))
					{
						recurrenceControl.mySqlRecurrenceWeekly.Interval = Convert.ToString(intValue / 604800);
						recurrenceControl.mySqlRecurrenceWeekly.DayOfWeek = curEvent.Starts.DayOfWeek;
					}
					else if (CheckDelay_7_Hourly(curEvent.IntervalQuantity, intValue))
					{
						recurrenceControl.mySqlRecurrenceWeekly.Interval = Convert.ToString(intValue / 10080);
						recurrenceControl.mySqlRecurrenceWeekly.DayOfWeek = curEvent.Starts.DayOfWeek;
					}
					else if (CheckDelay_7_Monthly(curEvent.IntervalQuantity, intValue))
					{
						recurrenceControl.mySqlRecurrenceWeekly.Interval = Convert.ToString(intValue / 168);
						recurrenceControl.mySqlRecurrenceWeekly.DayOfWeek = curEvent.Starts.DayOfWeek;
					}
					else if (CheckDelay_7_Yearly(curEvent.IntervalQuantity, intValue))
					{
						recurrenceControl.mySqlRecurrenceWeekly.Interval = Convert.ToString(intValue / 7);
						recurrenceControl.mySqlRecurrenceWeekly.DayOfWeek = curEvent.Starts.DayOfWeek;
					}
					else
					{
						recurrenceControl.mySqlRecurrenceWeekly.ClearEditor();
					}
				}
				else if (recurrenceControl.rbMonthly.Checked)
				{
					if (curEvent.IntervalQuantity == MySqlDateTimeFormats.MONTH)
					{
						recurrenceControl.mySqlRecurrenceMonthly.Interval = curEvent.Interval;
						// The day of the month is taken from Starts, which BeforeApplyChanges
						// moved onto that day.
						recurrenceControl.mySqlRecurrenceMonthly.Day = curEvent.Starts.Day;
					}
					else if (CheckDelay_QuarterlyAsMonthly(curEvent.IntervalQuantity, intValue))
					{
						recurrenceControl.mySqlRecurrenceMonthly.Interval = Convert.ToString(intValue*3);
						recurrenceControl.mySqlRecurrenceMonthly.Day = curEvent.Starts.Day;
					}
					else if (CheckDelay_QuarterlyAsYear(curEvent.IntervalQuantity, intValue))
					{
						// Example: 2 YEAR becomes "24" months.
						recurrenceControl.mySqlRecurrenceMonthly.Interval = Convert.ToString(intValue*12);
						recurrenceControl.mySqlRecurrenceMonthly.Day = curEvent.Starts.Day;
					}
					else
					{
						recurrenceControl.mySqlRecurrenceMonthly.ClearEditor();
					}
				}
				else if (recurrenceControl.rbYearly.Checked)
				{
					// Same cases as the yearly branch of LoadToControls; the editor takes only
					// month and day, read from Starts.
					if ((curEvent.IntervalQuantity == MySqlDateTimeFormats.YEAR && curEvent.Interval == "1") || 
						CheckDelay_Monthly(curEvent.IntervalQuantity, intValue) || 
						CheckDelay_Yearly(curEvent.IntervalQuantity, intValue))
					{
						recurrenceControl.mySqlRecurrenceYearly.Month = curEvent.Starts.Month;
						recurrenceControl.mySqlRecurrenceYearly.Day = curEvent.Starts.Day;
					}
					else
					{
						// Values the editor cannot show are cleared rather than left from an
						// earlier pattern.
						recurrenceControl.mySqlRecurrenceYearly.ClearEditor();
					}
				}
			}
			finally
			{
				internalUpdate = false;
			}
		}

		private void FillEvantInterval(MySqlEvent curEvent)
		{
			// Writes through LocalEvent; every caller passes LocalEvent, so this is the same
			// object as the parameter.
			this.LocalEvent.Interval = recurrenceControl.edCustomInterval.Interval;
			this.LocalEvent.IntervalQuantity = recurrenceControl.edCustomInterval.Format;
		}

		private void FilEventDaily(MySqlEvent curEvent)
		{
			curEvent.Interval = recurrenceControl.mySqlRecurrenceDaily.Interval;
			curEvent.IntervalQuantity = MySqlDateTimeFormats.DAY;
		}

		private void FillEventWeekly(MySqlEvent curEvent)
		{
			curEvent.Interval = recurrenceControl.mySqlRecurrenceWeekly.Interval;
			curEvent.IntervalQuantity = MySqlDateTimeFormats.WEEK;
		}

		private void FilEventlMonthly(MySqlEvent curEvent)
		{
			curEvent.Interval = recurrenceControl.mySqlRecurrenceMonthly.Interval;
			curEvent.IntervalQuantity = MySqlDateTimeFormats.MONTH;
		}

		private void FillEventYearly(MySqlEvent curEvent)
		{
			// Always one year; the day and month are set through Starts in BeforeApplyChanges.
			curEvent.Interval = "1";
			curEvent.IntervalQuantity = MySqlDateTimeFormats.YEAR;
		}

		/// <summary>
		/// Docks the recurrence control to fill the page and lets the page scroll.
		/// </summary>
		private void InitializeComponent()
		{
			this.recurrenceControl = new JallaRel.DbTools.DbObjects.MySql.MySqlEventRecurrenceControl();
			this.SuspendLayout();
			// 
			// recurrenceControl
			// 
			this.recurrenceControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.recurrenceControl.Location = new System.Drawing.Point(8, 8);
			this.recurrenceControl.Name = "recurrenceControl";
			this.recurrenceControl.Size = new System.Drawing.Size(592, 408);
			this.recurrenceControl.TabIndex = 0;
			this.AutoScroll = true; 
			this.Controls.Add(this.recurrenceControl);
			this.Name = "MySqlEventIntervalEditorPage";
			this.Size = new System.Drawing.Size(600, 400);
			this.ResumeLayout(false);
		}

		#region Event Handlers

		#region Starts

		private void mySqlSetTimeEventStart_DateTimeChanged(object sender, EventArgs e)
		{
			// Recurrent events store this time in Starts, one-time events in ExecuteAt.
			if (!loading && !internalUpdate)
			{
				MySqlEvent curEvent = LocalEvent;
				if (curEvent.Recurrent)
				{
					this.LocalEvent.Starts = recurrenceControl.mySqlSetTimeStarts.DateTime;
				}
				else
				{
					LocalEvent.ExecuteAt = recurrenceControl.mySqlSetTimeStarts.DateTime;
				}

				OnDbObjectChanged();
			}
		}

		private void rbEventStarts_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading && !internalUpdate)
			{
				RadioButton rb = (RadioButton)sender;
				if (rb.Checked)
				{
					internalUpdate = true;
					try
					{
						MySqlEvent curEvent = LocalEvent;

						if (curEvent.Recurrent)
						{
							curEvent.StartsImmediately = recurrenceControl.rbStartsImmediately.Checked;

							if (!curEvent.StartsImmediately)
							{
								// A zero-tick Starts is the default DateTime. The start then
								// defaults to 30 minutes from now, and the editor is updated while
								// internalUpdate is set so it does not write back again.
								if (curEvent.Starts.Ticks == 0)
								{
									curEvent.Starts = DateTime.Now.AddMinutes(30);
									recurrenceControl.mySqlSetTimeStarts.DateTime = curEvent.Starts;
								}
							}
						}
						else
						{
							LocalEvent.ExecuteAtImmediately = recurrenceControl.rbStartsImmediately.Checked;

							if (!curEvent.ExecuteAtImmediately)
							{
								if (curEvent.Starts.Ticks == 0)
								{
									curEvent.ExecuteAt = DateTime.Now.AddMinutes(30);
									recurrenceControl.mySqlSetTimeStarts.DateTime = curEvent.ExecuteAt;
								}
							}
						}
						OnDbObjectChanged();
					}
					finally
					{
						internalUpdate = false;
					}
				}
			}
		}

		#endregion

		#region Ends 

		private void mySqlSetTimeEventEnd_DateTimeChanged(object sender, EventArgs e)
		{
			if (!loading && !internalUpdate)
			{
				this.LocalEvent.Ends = recurrenceControl.mySqlSetTimeEnds.DateTime;
				OnDbObjectChanged();
			}
		}
		
		private void rbEventEnds_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading && !internalUpdate)
			{
				RadioButton rb = (RadioButton)sender;
				if (rb.Checked)
				{
					MySqlEvent curEvent = LocalEvent;
					// Both "no date" and "after delay" set EndsImmediately; they differ only in
					// whether EndsInterval has entries.
					curEvent.EndsImmediately = recurrenceControl.rbEndsNoDate.Checked || recurrenceControl.rbEndsAfter.Checked;
					if (recurrenceControl.rbEndsAt.Checked)
					{
						// A zero-tick end is the default DateTime, so it defaults to one hour from
						// now.
						if (curEvent.Ends.Ticks == 0)
						{
							curEvent.Ends = DateTime.Now.AddHours(1);
							recurrenceControl.mySqlSetTimeEnds.DateTime = curEvent.Ends;
						}
					}

					OnDbObjectChanged();
				}
			}
		}

		private void editEventDelayInterval_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			MySqlEvent curEvent = LocalEvent;
			// The dialog starts from the current delay intervals, and its result replaces them and
			// the text shown.
			MySqlIntervalsEditorForm frm = new MySqlIntervalsEditorForm(curEvent.EndsInterval);
			frm.ShowDialog();
			curEvent.EndsInterval = frm.Intervals;
			recurrenceControl.edDelayInterval.Text = curEvent.EndsInterval.Intervals;
			OnDbObjectChanged();
		}

		#endregion

		#region  Pattern
		void rbRecurrenceType_CheckedChanged(object sender, EventArgs e)
		{
			// Converts the event's stored interval into the newly chosen editor. The event's own
			// interval and quantity change only when that editor reports a change or when changes
			// are applied.
			if (!loading && !internalUpdate && ((RadioButton)sender).Checked)
			{
				UpdatePatternControls();
				OnDbObjectChanged();
			}
		}

		private void edCustomInterval_PatternChanged(object sender, EventArgs e)
		{
			// Copies the editor's value straight into the event so it always matches the screen;
			// the four handlers below do the same for their patterns.
			if (!loading && !internalUpdate)
			{
				FillEvantInterval(LocalEvent);
				OnDbObjectChanged();
			}
		}

		private void mySqlRecurrenceDaily_PatternChanged(object sender, EventArgs e)
		{
			if (!loading && !internalUpdate)
			{
				FilEventDaily(LocalEvent);
				OnDbObjectChanged();
			}
		}

		private void mySqlRecurrenceWeekly_PatternChanged(object sender, EventArgs e)
		{
			if (!loading && !internalUpdate)
			{
				FillEventWeekly(LocalEvent);
				OnDbObjectChanged();
			}
		}

		private void mySqlRecurrenceMonthly_PatternChanged(object sender, EventArgs e)
		{
			if (!loading && !internalUpdate)
			{
				FilEventlMonthly(LocalEvent);
				OnDbObjectChanged();
			}
		}

		private void mySqlRecurrenceYearly_PatternChanged(object sender, EventArgs e)
		{
			if (!loading && !internalUpdate)
			{
				FillEventYearly(LocalEvent);
				OnDbObjectChanged();
			}
		}

		#endregion
		#endregion

	}
}
