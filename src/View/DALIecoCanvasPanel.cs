/*
 * Draws a time-line chart of a two-channel lighting cycle on a WinForms canvas hosted inside a WPF
 * user control. The cycle runs from start through fade on, on and switch-off delay, then up to two
 * standby phases, then off. Each dependency property callback copies its new value into a private
 * field and calls PreparePaths. PreparePaths recomputes both channels' levels, rebuilds the Ch1
 * and Ch2 polygons, the header bars, the level labels and the x-axis icons and times, then
 * invalidates the canvas. Every callback and helper reaches the canvas through host.Child, so
 * nothing is drawn until OnInitialized has created it. X coordinates come from Position, which
 * adds fixed widths phase by phase, and y values are percentages from 0 to MaxPercent.
 */
namespace Syrovio.Dalieco.View
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows;
  using System.Windows.Controls;
  using Syrovio.Dali;
  using Syrovio.Dali.Utils;
  using Syrovio.Dalieco.Backend;
  using Syrovio.Dalieco.Backend.Converter;
  using Syrovio.Dalieco.Backend.Model;
  using Syrovio.Dalieco.Backend.Model.DaliecoModeDependentV1;
  using Canvas = global::Canvas;

  /// <summary>
  /// User control to display a dalieco canvas panel.
  /// </summary>
  public partial class DALIecoCanvasPanel : UserControl
  {
    /// <summary>
    /// Positions used only inside the dali eco canvas panel.
    /// </summary>
    enum Positions
    {
      /// <summary>
      /// Members are in time order, and Position computes each one from the member before it with
      /// pos - 1. Inserting or reordering a member therefore shifts every later x coordinate and
      /// every label placed between two of them.
      /// </summary>
      Zero,
      StartFadeToOn,
      StartOn,
      StartSwitchOffDelay,
      StartFadeToStandBy1,
      StartStandBy1,
      StartFadeToStandBy2,
      StartStandBy2,
      StartFadeToOff,
      StartOff,
      End,
    }

    enum PositionsType
    {
      WithoutStandBy2,
      WithStandBy2,
    }

    /// <summary>
    /// Unit suffix appended to level labels after a converter has produced the number, unless the
    /// converter returned the literal OFF.
    /// </summary>
    const string Percent = " %";
    /// <summary>
    /// Top of the y axis and cap for scaled standby levels. It also serves as the x coordinate of
    /// the right end, because Position yields 100 at End when fades are on.
    /// </summary>
    const float MaxPercent = 100f;
    /// <summary>
    /// Start and end level labels are added only when their value is at least this much. An off
    /// level of 0 therefore gets no label, while 0.1 or more does.
    /// </summary>
    const float MinDisplayLevel = 0.1f;
    /// <summary>
    /// Diameter given to header and level label paths. Half of it enters HeaderOffset, so changing
    /// it moves the header texts.
    /// </summary>
    const int HeaderDiameter = 14;
    /// <summary>
    /// Gap between the top edge of the canvas and the header bars. It is subtracted in
    /// HeaderOffset.
    /// </summary>
    const float HeaderDistanceToTop = 4f;
    /// <summary>
    /// Horizontal gap between a clock icon and the time text drawn to its right in PrepareXLegend.
    /// </summary>
    const float OffsetTimeToClock = 4f;
    /// <summary>
    /// Vertical gap between the regulation icons and the on line they sit against.
    /// </summary>
    const float OffsetCloudSun = 3f;

    /// <summary>
    /// Keys of the paths registered on the canvas in OnInitialized. Every later lookup through the
    /// panel indexer uses these same strings, so renaming one here changes both sides together.
    /// </summary>
    const string Ch1Name = "Ch1";
    const string Ch2Name = "Ch2";
    const string XLegendName = "XLegend";
    const string HeaderStart = "HeaderStart";
    const string HeaderOn = "HeaderOn";
    const string HeaderStandBy1 = "HeaderStandBy1";
    const string HeaderStandBy2 = "HeaderStandBy2";
    const string HeaderEnd = "HeaderEnd";
    const string LevelCh1 = "LevelCh1";
    const string LevelCh2 = "LevelCh2";

    /// <summary>
    /// percentToDali turns a percentage back into a DALI value with ConvertBack, and daliToString
    /// formats that value as label text. percentToString formats a percentage directly and is used
    /// only for channel-two labels in percent mode.
    /// </summary>
    PercentToDaliConverter percentToDali = new PercentToDaliConverter();
    DaliLevelConverter daliToString = new DaliLevelConverter();
    PercentConverter percentToString = new PercentConverter();

    /// <summary>
    /// Mode chosen through BaseMode. While the timer isn't running, PrepareXLegend uses it to pick
    /// the icon and delay text under the on phase.
    /// </summary>
    Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes mode = Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes.NotConfigured;

    /// <summary>
    /// Mirror of IsTimerRunning. When false, PreparePaths leaves both standby levels at 0 and the
    /// chart shows no standby phases. It also selects which width table Position uses.
    /// </summary>
    bool isTimerRunning = false;
    /// <summary>
    /// The fields below hold what the drawing reads. They start with preview values and change only
    /// through the dependency property callbacks, after the canvas exists.
    /// </summary>
    float onLevelCh1 = 100; // Preview default value
    bool isFadeBetweenStatesAvailable = true;
    bool isStandBy1Ch1Available = false;
    float standBy1LevelCh1 = 10; // Preview default value
    bool isStandBy2Ch1Available = false;
    float standBy2LevelCh1 = 0;
    /// <summary>
    /// Off level of channel one. It is drawn when no endless standby replaces it and stands in for
    /// a standby level below the channel minimum.
    /// </summary>
    float offLevelCh1 = 0;
    /// <summary>
    /// Percentage subtracted from channel one's on level when both channels are regulated. In that
    /// case it is also the label value of channel two: with 100 and 30, channel one is drawn at 70.
    /// </summary>
    float offsetCh2 = 30; // Preview default value
    float onLevelCh2 = 100; // Preview default value
    bool isStandBy1Ch2Available = false;
    float standBy1LevelCh2 = 10;
    bool isStandBy2Ch2Available = false;
    float standBy2LevelCh2 = 0;
    float offLevelCh2 = 0;
    /// <summary>
    /// A null span marks an endless phase, which ConvertToTimeSpan returns for a byte of 180 or
    /// more. A zero span comes only from byte 0 and makes a standby invalid. The default of 5
    /// minutes equals the span that byte 64 decodes to.
    /// </summary>
    TimeSpan? switchOffDelayTimeSpan = new TimeSpan(0, 5, 0); // Preview default values
    TimeSpan? standBy1TimeSpan = new TimeSpan(); // Preview default values
    TimeSpan? standBy2TimeSpan = new TimeSpan();  // Preview default values
    /// <summary>
    /// OFF makes IsLightRegulated false; any other mode counts as regulated.
    /// </summary>
    AutomationModes lightRegulation = AutomationModes.AUTO;
    bool isRegulatedCh2 = false;
    AutomationModes motionDetection = AutomationModes.AUTO;
    /// <summary>
    /// Channel minimums. A standby level below its channel's minimum makes that standby
    /// unavailable, and the minimum is passed to the DALI label converter as its parameter.
    /// </summary>
    float minValueCh1 = 0;
    float maxValueCh1 = 0;
    float minValueCh2 = 0;
    float maxValueCh2 = 0;
    /// <summary>
    /// Holds the negation of the ChannelCoupling property value; see OnChannelCoupling.
    /// </summary>
    bool channelCoupling = false;

    public DALIecoCanvasPanel()
    {
      InitializeComponent();
    }

    /// <summary>
    /// A culture change only triggers a rebuild. The new value isn't read, and all label texts are
    /// formatted with CultureInfo.CurrentUICulture.
    /// </summary>
    public static DependencyProperty CultureNameDP = DependencyProperty.Register("Culture", typeof(string), typeof(DALIecoCanvasPanel), new PropertyMetadata(null, OnCulturePropertyChanged));

    /// <summary>
    /// These CLR properties are setters around SetValue only; each change then reaches the matching
    /// static callback.
    /// </summary>
    public string Culture
    {
      set
      {
        this.SetValue(CultureNameDP, value);
      }
    }

    public static DependencyProperty BaseModeDP = DependencyProperty.Register("BaseMode", typeof(Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes), typeof(DALIecoCanvasPanel), new PropertyMetadata(Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes.NotConfigured, OnBaseModePropertyChanged));

    public Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes BaseMode
    {
      set
      {
        this.SetValue(BaseModeDP, value);
      }
    }

    private static void OnBaseModePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      // Like every callback in this control, a change that arrives before OnInitialized has set
      // host.Child is dropped, and the field keeps its earlier value.
      if (p.host.Child != null)
      {
        p.mode = (Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes)e.NewValue;
        // The mode only affects the x-axis icons, but the whole chart is rebuilt through
        // PreparePaths.
        p.PreparePaths();
      }
    }

    public static DependencyProperty LabelXAxisDP = DependencyProperty.Register("XLegend", typeof(string), typeof(DALIecoCanvasPanel), new PropertyMetadata(string.Empty, OnLabelPropertyChanged));

    public string XLegend
    {
      set
      {
        this.SetValue(LabelXAxisDP, value);
      }
    }

    private static void OnLabelPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // The x legend text lives in the panel's PointsWithInformation dictionary under
        // XLegendName. It is anchored at (MaxPercent, 0), the right end of the x axis, and paired
        // with an offset of OffsetRight + 5 along x. Only the canvas is repainted; the paths are
        // not rebuilt.
        if (!(p.host.Child as Canvas.DALIecoCanvasPanel).PointsWithInformation.ContainsKey(XLegendName))
        {
          // Near alignment starts the text at its anchor, and centre line alignment centres it
          // vertically on the axis.
          StringFormat xLegendFormat = new StringFormat();
          xLegendFormat.Alignment = StringAlignment.Near;
          xLegendFormat.LineAlignment = StringAlignment.Center;

          (p.host.Child as Canvas.DALIecoCanvasPanel).PointsWithInformation.Add(XLegendName, new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(MaxPercent, 0), new PointF((p.host.Child as Canvas.DALIecoCanvasPanel).OffsetRight + 5, 0)), new KeyValuePair<string, StringFormat>(e.NewValue as string, xLegendFormat)));
        }
        else
        {
          (p.host.Child as Canvas.DALIecoCanvasPanel).PointsWithInformation.Remove(XLegendName);
          // Dictionary.Add throws on an existing key, so the earlier entry is removed before the
          // replacement with the new text is added.
          StringFormat xLegendFormat = new StringFormat();
          xLegendFormat.Alignment = StringAlignment.Near;
          xLegendFormat.LineAlignment = StringAlignment.Center;

          (p.host.Child as Canvas.DALIecoCanvasPanel).PointsWithInformation.Add(XLegendName, new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(MaxPercent, 0), new PointF((p.host.Child as Canvas.DALIecoCanvasPanel).OffsetRight + 5, 0)), new KeyValuePair<string, StringFormat>(e.NewValue as string, xLegendFormat)));
        }

        (p.host.Child as Canvas.DALIecoCanvasPanel).Invalidate();
      }
    }

    public static DependencyProperty LabelYAxisDP = DependencyProperty.Register("YLegend", typeof(string), typeof(DALIecoCanvasPanel), new PropertyMetadata(string.Empty, OnLabelYPropertyChanged));

    public string YLegend
    {
      set
      {
        this.SetValue(LabelYAxisDP, value);
      }
    }

    private static void OnLabelYPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      // The y-axis label is a plain property on the canvas, so it is replaced directly and only
      // the canvas is repainted.
      if (p.host.Child != null)
      {
        (p.host.Child as Canvas.DALIecoCanvasPanel).LabelAxisY = e.NewValue as string;

        (p.host.Child as Canvas.DALIecoCanvasPanel).Invalidate();
      }
    }

    private static void OnCulturePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        p.PreparePaths();
      }
    }

    /// <summary>
    /// The property's default is 0 while the field starts at 100. WPF runs the callback only when
    /// the value actually changes, so setting 0 first does nothing and the preview value stays in
    /// place.
    /// </summary>
    public static DependencyProperty Ch1OnLevelDP = DependencyProperty.Register("Ch1OnLevel", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnCh1OnLevelChanged));

    public float Ch1OnLevel
    {
      set
      {
        this.SetValue(Ch1OnLevelDP, value);
      }
    }

    private static void OnCh1OnLevelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          // Convert.ToByte rounds the float to the nearest integer and throws for values outside 0
          // to 255. The catch swallows that and any failure in DaliLevel, so the field and the
          // chart stay unchanged. The explicit double conversion of DaliLevel gives the value
          // stored in the field.
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          p.onLevelCh1 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          // No action needed eg wrongfully set Ch1OnLevel before Culture
          return;
        }
      }
    }

    public static DependencyProperty IsTimerRunningDP = DependencyProperty.Register("IsTimerRunning", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(false, OnIsTimerRunningPropertyChanged));

    public bool IsTimerRunning
    {
      set
      {
        this.SetValue(IsTimerRunningDP, value);
      }
    }

    private static void OnIsTimerRunningPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // Switching the timer also switches the width table in Position, so every x coordinate,
        // header and label moves.
        p.isTimerRunning = (bool)e.NewValue;
        p.PreparePaths();
      }
    }

    // Send DALI Byte!
    public static DependencyProperty SwitchOffDelayDP = DependencyProperty.Register("SwitchOffDelay", typeof(byte), typeof(DALIecoCanvasPanel), new PropertyMetadata((byte)0, OnSwitchOffDelayPropertyChanged));

    public byte SwitchOffDelay
    {
      set
      {
        this.SetValue(SwitchOffDelayDP, value);
      }
    }

    private static void OnSwitchOffDelayPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // ConvertToTimeSpan decodes the byte: 30 gives 30 seconds, 64 gives 5 minutes, and 180 or
        // more gives null, shown as an endless delay.
        p.switchOffDelayTimeSpan = p.ConvertToTimeSpan((byte)e.NewValue);
        p.PreparePaths();
      }
    }

    public static DependencyProperty StandBy1Ch1AvailableDP = DependencyProperty.Register("StandBy1Ch1Available", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(false, OnStandBy1Ch1AvailablePropertyChanged));

    public bool StandBy1Ch1Available
    {
      set
      {
        this.SetValue(StandBy1Ch1AvailableDP, value);
      }
    }

    private static void OnStandBy1Ch1AvailablePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        p.isStandBy1Ch1Available = (bool)e.NewValue;
        p.PreparePaths();
      }
    }

    public static DependencyProperty StandBy1Ch2AvailableDP = DependencyProperty.Register("StandBy1Ch2Available", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(false, OnStandBy1Ch2AvailablePropertyChanged));

    public bool StandBy1Ch2Available
    {
      set
      {
        this.SetValue(StandBy1Ch2AvailableDP, value);
      }
    }

    private static void OnStandBy1Ch2AvailablePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        p.isStandBy1Ch2Available = (bool)e.NewValue;
        p.PreparePaths();
      }
    }

    public static DependencyProperty FadeBetweenStatesAvailableDP = DependencyProperty.Register("FadeBetweenStatesAvailable", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(false, OnIsFadeBetweenStatesAvailablePropertyChanged));

    public bool FadeBetweenStatesAvailable
    {
      set
      {
        this.SetValue(FadeBetweenStatesAvailableDP, value);
      }
    }

    private static void OnIsFadeBetweenStatesAvailablePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // With fades off, every fade step in Position adds 0, so the ramps between levels become
        // vertical edges and the chart ends at 80 or 81 instead of 100.
        p.isFadeBetweenStatesAvailable = (bool)e.NewValue;
        p.PreparePaths();
      }
    }

    // Send DALI Byte!
    public static DependencyProperty StandBy1TimeDP = DependencyProperty.Register("StandBy1Time", typeof(byte), typeof(DALIecoCanvasPanel), new PropertyMetadata((byte)0, OnStandBy1TimePropertyChanged));

    public byte StandBy1Time
    {
      set
      {
        this.SetValue(StandBy1TimeDP, value);
      }
    }

    private static void OnStandBy1TimePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // A byte of 0 gives a zero span, which makes standby one invalid. DrawStandByPaths then
        // drops to the off level at StartStandBy1, and PrepareXLegend shows no standby clocks.
        p.standBy1TimeSpan = p.ConvertToTimeSpan((byte)e.NewValue);
        p.PreparePaths();
      }
    }

    public static DependencyProperty StandBy2Ch1AvailableDP = DependencyProperty.Register("StandBy2Ch1Available", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(false, OnStandBy2Ch1AvailablePropertyChanged));

    public bool StandBy2Ch1Available
    {
      set
      {
        this.SetValue(StandBy2Ch1AvailableDP, value);
      }
    }

    private static void OnStandBy2Ch1AvailablePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        p.isStandBy2Ch1Available = (bool)e.NewValue;
        p.PreparePaths();
      }
    }

    // Send DALI Byte!
    public static DependencyProperty StandBy2TimeDP = DependencyProperty.Register("StandBy2Time", typeof(byte), typeof(DALIecoCanvasPanel), new PropertyMetadata((byte)0, OnStandBy2TimePropertyChanged));

    public byte StandBy2Time
    {
      set
      {
        this.SetValue(StandBy2TimeDP, value);
      }
    }

    private static void OnStandBy2TimePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // A byte of 180 or more makes standby two endless, so the polygon stays at that level
        // until End and the end header names standby two.
        p.standBy2TimeSpan = p.ConvertToTimeSpan((byte)e.NewValue);
        p.PreparePaths();
      }
    }

    public static DependencyProperty RegulationModeDP = DependencyProperty.Register("LightRegulationMode", typeof(AutomationModes), typeof(DALIecoCanvasPanel), new PropertyMetadata(AutomationModes.OFF, OnLightRegulationModePropertyChanged));

    public AutomationModes LightRegulationMode
    {
      set
      {
        this.SetValue(RegulationModeDP, value);
      }
    }

    private static void OnLightRegulationModePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // Any value other than OFF makes channel one's standby levels scale from the drawn on
        // level and switches the on label to the regulated text.
        p.lightRegulation = (AutomationModes)e.NewValue;
        p.PreparePaths();
      }
    }

    public static DependencyProperty PresentDetectionModeDP = DependencyProperty.Register("PresentDetectionMode", typeof(AutomationModes), typeof(DALIecoCanvasPanel), new PropertyMetadata(AutomationModes.OFF, OnPresentDetectionModePropertyChanged));

    public AutomationModes PresentDetectionMode
    {
      set
      {
        this.SetValue(PresentDetectionModeDP, value);
      }
    }

    private static void OnPresentDetectionModePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // AUTO picks the AutoOn icon at the start of the on phase; every other value picks
        // ManualOn.
        p.motionDetection = (AutomationModes)e.NewValue;
        p.PreparePaths();
      }
    }

    public static DependencyProperty Ch2OnLevelDP = DependencyProperty.Register("Ch2OnLevel", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnCh2OnLevelChanged));

    public float Ch2OnLevel
    {
      set
      {
        this.SetValue(Ch2OnLevelDP, value);
      }
    }

    private static void OnCh2OnLevelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          // This level is drawn only when channel two is neither regulated nor coupled; otherwise
          // PreparePaths takes channel one's on level instead. Out-of-range values are dropped by
          // the catch.
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          p.onLevelCh2 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          // No action needed eg wrongfully set Ch1OnLevel before Culture
          return;
        }
      }
    }

    public static DependencyProperty MinValueCh1DP = DependencyProperty.Register("MinValueCh1", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnMinValueCh1Changed));

    public float MinValueCh1
    {
      set
      {
        this.SetValue(MinValueCh1DP, value);
      }
    }

    private static void OnMinValueCh1Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          // The minimum decides standby availability. Raising it above a standby level removes
          // that standby from the chart and can switch Position to the narrow table.
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          p.minValueCh1 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          return;
        }
      }
    }

    public static DependencyProperty MaxValueCh1DP = DependencyProperty.Register("MaxValueCh1", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnMaxValueCh1Changed));

    public float MaxValueCh1
    {
      set
      {
        this.SetValue(MaxValueCh1DP, value);
      }
    }

    private static void OnMaxValueCh1Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          // Same byte conversion as the other level properties; a value outside 0 to 255 leaves
          // the field as it was.
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          p.maxValueCh1 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          return;
        }
      }
    }

    public static DependencyProperty MinValueCh2DP = DependencyProperty.Register("MinValueCh2", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnMinValueCh2Changed));

    public float MinValueCh2
    {
      set
      {
        this.SetValue(MinValueCh2DP, value);
      }
    }

    private static void OnMinValueCh2Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          // Channel two's minimum is compared with its standby levels only while the channels
          // aren't coupled; it is also the converter parameter for channel-two DALI labels.
          p.minValueCh2 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          return;
        }
      }
    }

    public static DependencyProperty MaxValueCh2DP = DependencyProperty.Register("MaxValueCh2", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnMaxValueCh2Changed));

    public float MaxValueCh2
    {
      set
      {
        this.SetValue(MaxValueCh2DP, value);
      }
    }

    private static void OnMaxValueCh2Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          // Converted like the minimum; a failed conversion returns before the rebuild.
          p.maxValueCh2 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          return;
        }
      }
    }

    public static DependencyProperty Ch1StandBy1LevelDP = DependencyProperty.Register("Ch1StandBy1Level", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnCh1StandBy1ChannelLevelChanged));

    public float Ch1StandBy1Level
    {
      set
      {
        this.SetValue(Ch1StandBy1LevelDP, value);
      }
    }

    private static void OnCh1StandBy1ChannelLevelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          // Under regulation this is a percentage of the drawn on level, not an absolute level: 10
          // with an on level of 70 draws at 7, while the label still shows 10.
          p.standBy1LevelCh1 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          // No action needed eg wrongfully set Ch1OnLevel before Culture
          return;
        }
      }
    }

    public static DependencyProperty Ch1StandBy2LevelDP = DependencyProperty.Register("Ch1StandBy2Level", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnCh1StandBy2ChannelLevelChanged));

    public float Ch1StandBy2Level
    {
      set
      {
        this.SetValue(Ch1StandBy2LevelDP, value);
      }
    }

    private static void OnCh1StandBy2ChannelLevelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          // Same conversion; under regulation this is also a percentage of the on level, applied
          // in PreparePaths.
          p.standBy2LevelCh1 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          // No action needed eg wrongfully set Ch1OnLevel before Culture
          return;
        }
      }
    }

    public static DependencyProperty Ch2StandBy1LevelDP = DependencyProperty.Register("Ch2StandBy1Level", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnCh2StandBy1ChannelLevelChanged));

    public float Ch2StandBy1Level
    {
      set
      {
        this.SetValue(Ch2StandBy1LevelDP, value);
      }
    }

    private static void OnCh2StandBy1ChannelLevelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          // Used directly only while channel two is neither regulated nor coupled; otherwise
          // channel one's standby settings decide channel two's line.
          p.standBy1LevelCh2 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          // No action needed eg wrongfully set Ch1OnLevel before Culture
          return;
        }
      }
    }

    public static DependencyProperty Ch2StandBy2LevelDP = DependencyProperty.Register("Ch2StandBy2Level", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0, OnCh2StandBy2ChannelLevelChanged));

    public float Ch2StandBy2Level
    {
      set
      {
        this.SetValue(Ch2StandBy2LevelDP, value);
      }
    }

    private static void OnCh2StandBy2ChannelLevelChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        try
        {
          DaliLevel parsedValue = new DaliLevel(Convert.ToByte(e.NewValue));
          // Used only in the independent case; when it is below minValueCh2, channel two falls
          // back to its off level during standby two.
          p.standBy2LevelCh2 = (float)(double)parsedValue;
          p.PreparePaths();
        }
        catch (Exception)
        {
          // No action needed eg wrongfully set Ch1OnLevel before Culture
          return;
        }
      }
    }

    // Send Percent value => neg. = dynamic => Percentage-Offset
    public static DependencyProperty Ch2OffsetDP = DependencyProperty.Register("Ch2Offset", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)-1, OnCh2OffsetPropertyChanged));

    public float Ch2Offset
    {
      set
      {
        this.SetValue(Ch2OffsetDP, value);
      }
    }

    private static void OnCh2OffsetPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // Stored as given, without the DALI byte conversion the level properties use.
        p.offsetCh2 = (float)e.NewValue;
        p.PreparePaths();
      }
    }

    public static DependencyProperty IsRegulatedCh2DP = DependencyProperty.Register("IsRegulatedCh2", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(false, OnIsRegulatedCh2Changed));

    public bool IsRegulatedCh2
    {
      set
      {
        this.SetValue(IsRegulatedCh2DP, value);
      }
    }

    private static void OnIsRegulatedCh2Changed(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // IsLightRegulatedCh2 also needs IsLightRegulated, so this flag changes nothing while
        // regulation is OFF.
        p.isRegulatedCh2 = (bool)e.NewValue;
        p.PreparePaths();
      }
    }

    public static DependencyProperty StandBy2Ch2AvailableDP = DependencyProperty.Register("StandBy2Ch2Available", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(false, OnStandBy2Ch2AvailablePropertyChanged));

    public bool StandBy2Ch2Available
    {
      set
      {
        this.SetValue(StandBy2Ch2AvailableDP, value);
      }
    }

    private static void OnStandBy2Ch2AvailablePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        p.isStandBy2Ch2Available = (bool)e.NewValue;
        p.PreparePaths();
      }
    }

    public static DependencyProperty ChannelCouplingDP = DependencyProperty.Register("ChannelCoupling", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(true, OnChannelCoupling));

    public bool ChannelCoupling
    {
      set
      {
        this.SetValue(ChannelCouplingDP, value);
      }
    }

    private static void OnChannelCoupling(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      DALIecoCanvasPanel p = o as DALIecoCanvasPanel;
      if (p.host.Child != null)
      {
        // The field is the negation of the property: setting ChannelCoupling to false makes
        // channelCoupling true. Channel two then follows channel one's on and standby levels.
        p.channelCoupling = !(bool)e.NewValue;
        p.PreparePaths();
      }
    }

    /// <summary>
    /// Distance from the top of the plot to the centre of the header bars: with OffsetTop 40 it is
    /// 40 - 4 - 14 / 2 = 29. It reads host.Child, so it can only be evaluated after the canvas
    /// exists.
    /// </summary>
    float HeaderOffset => (host.Child as Canvas.DALIecoCanvasPanel).OffsetTop - HeaderDistanceToTop - HeaderDiameter / 2f;

    /// <summary>
    /// The helpers below derive state from the fields each time they are read, so they always
    /// reflect the latest stored values without being refreshed.
    /// </summary>
    bool IsMotionDetection => !(motionDetection == AutomationModes.OFF);

    bool IsMotionDetectionOff => motionDetection == AutomationModes.OFF;

    bool IsMotionDetectionAuto => motionDetection == AutomationModes.AUTO;

    bool IsMotionDetectionSemi => motionDetection == AutomationModes.SEMI;

    bool IsLightRegulated => !(lightRegulation == AutomationModes.OFF);

    bool IsLightRegulatedCh2 => isRegulatedCh2 && IsLightRegulated;

    /// <summary>
    /// Availability is level-based. With minValueCh1 at 0, a standby level of 10 is available; a
    /// level of 5 against a minimum of 8 is not.
    /// </summary>
    bool IsStandBy1Ch1Available => standBy1LevelCh1 >= minValueCh1;

    bool IsStandBy1Ch2Available
    {
      get
      {
        // When coupled, channel two has standby one only if regulation is on and channel one's
        // standby one is available. Otherwise its own level is compared with minValueCh2.
        if (channelCoupling)
        {
          return IsLightRegulated && IsStandBy1Ch1Available;
        }
        return standBy1LevelCh2 >= minValueCh2;
      }
    }

    /// <summary>
    /// Valid means available with a time that isn't zero. A null, endless time still counts as
    /// valid.
    /// </summary>
    bool IsStandBy1Valid => (IsStandBy1Ch1Available || IsStandBy1Ch2Available) && (!standBy1TimeSpan.HasValue || standBy1TimeSpan.Value.Ticks != 0);

    bool IsStandBy2Ch1Available => standBy2LevelCh1 >= minValueCh1;

    bool IsStandBy2Ch2Available
    {
      get
      {
        if (channelCoupling)
        {
          return IsLightRegulated && IsStandBy2Ch1Available;
        }
        return standBy2LevelCh2 >= minValueCh2;
      }
    }

    /// <summary>
    /// Either channel having the standby is enough. These helpers share the either-channel rule
    /// with the validity and endless checks around them.
    /// </summary>
    bool IsStandBy1Available => (IsStandBy1Ch1Available || IsStandBy1Ch2Available);

    bool IsStandBy2Available => (IsStandBy2Ch1Available || IsStandBy2Ch2Available);

    bool IsStandBy2Valid => (IsStandBy2Ch1Available || IsStandBy2Ch2Available) && (!standBy2TimeSpan.HasValue || standBy2TimeSpan.Value.Ticks != 0);

    /// <summary>
    /// Endless means available with a null time, which comes from a byte of 180 or more.
    /// </summary>
    bool IsStandBy1Infinite => (IsStandBy1Ch1Available || IsStandBy1Ch2Available) && !standBy1TimeSpan.HasValue;

    /// <summary>
    /// Zero means available with a span of exactly zero ticks, which only a byte of 0 produces.
    /// </summary>
    bool IsStandBy1Time0 => (IsStandBy1Ch1Available || IsStandBy1Ch2Available) && standBy1TimeSpan.HasValue && standBy1TimeSpan.Value.Ticks == 0;

    bool IsStandBy2Infinite => (IsStandBy2Ch1Available || IsStandBy2Ch2Available) && !standBy2TimeSpan.HasValue;

    bool IsStandBy2Time0 => (IsStandBy2Ch1Available || IsStandBy2Ch2Available) && standBy2TimeSpan.HasValue && standBy2TimeSpan.Value.Ticks == 0;

    protected override void OnInitialized(EventArgs e)
    {
      base.OnInitialized(e);

      // add the form
      Canvas.DALIecoCanvasPanel panel = new Canvas.DALIecoCanvasPanel();
      // Creating the canvas here enables all the callbacks above, because each checks host.Child
      // first.
      host.Child = panel;

      // paths
      panel.CoordinateOffsetTop = 10;
      // Margins and sizes of the coordinate system. HeaderOffset reads OffsetTop, so OffsetTop
      // must be set before the header paths below are created.
      panel.OffsetTop = 40;
      panel.CoordinateOffsetRight = 50;
      panel.OffsetRight = 20;
      panel.CoordinateOffset = 40;
      panel.CoordinateSystemDiameter = 2;
      panel.OffsetLabelAxisX = 13;
      panel.OffsetLabelAxisY = 10;
      panel.ColorCoordinateSystem = Color.Black;

      // The channel paths get empty point and icon lists. PreparePath clears and refills these
      // same lists on every rebuild instead of creating new ones.
      panel[Ch1Name] = new Canvas.CanvasPanel.Path(null, Ch1Name, false, new PointF());
      panel[Ch1Name].Points = new List<PointF>();
      panel[Ch1Name].ListOfIconsAtPointsWithOffset = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>();

      panel[Ch2Name] = new Canvas.CanvasPanel.Path(null, Ch2Name, false, new PointF());
      panel[Ch2Name].Points = new List<PointF>();
      panel[Ch2Name].ListOfIconsAtPointsWithOffset = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>();

      panel[XLegendName] = new Canvas.CanvasPanel.Path(null, XLegendName, true, new PointF());
      // Header paths are placed HeaderOffset above the plot, which is 29 with the OffsetTop set
      // above.
      panel[HeaderStart] = new Canvas.CanvasPanel.Path(null, HeaderStart, true, new PointF(0, HeaderOffset));
      panel[HeaderOn] = new Canvas.CanvasPanel.Path(null, HeaderOn, true, new PointF(0, HeaderOffset));
      panel[HeaderStandBy1] = new Canvas.CanvasPanel.Path(null, HeaderStandBy1, true, new PointF(0, HeaderOffset));
      panel[HeaderStandBy2] = new Canvas.CanvasPanel.Path(null, HeaderStandBy2, true, new PointF(0, HeaderOffset));
      panel[HeaderEnd] = new Canvas.CanvasPanel.Path(null, HeaderEnd, true, new PointF(0, HeaderOffset));
      panel[LevelCh1] = new Canvas.CanvasPanel.Path(null, LevelCh1, true, new PointF());
      panel[LevelCh2] = new Canvas.CanvasPanel.Path(null, LevelCh2, true, new PointF());
      // Each label path gets its own dictionary and point list. PrepareHeader, PrepareLevels and
      // PrepareXLegend clear them before adding, because Dictionary.Add throws on a repeated key.
      panel[XLegendName].ListOfIconsAtPointsWithOffset = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>();
      panel[XLegendName].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
      panel[HeaderStart].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
      panel[HeaderStart].Points = new List<PointF>();
      // Headers and level labels start at ZOrder 3, above the channel polygons, which PreparePaths
      // sets to 1 and 2. PrepareLevels later moves the level labels to 3 or 4.
      panel[HeaderStart].ZOrder = 3;
      panel[HeaderOn].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
      panel[HeaderOn].Points = new List<PointF>();
      panel[HeaderOn].ZOrder = 3;
      panel[HeaderStandBy1].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
      panel[HeaderStandBy1].Points = new List<PointF>();
      panel[HeaderStandBy1].ZOrder = 3;
      panel[HeaderStandBy2].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
      panel[HeaderStandBy2].Points = new List<PointF>();
      panel[HeaderStandBy2].ZOrder = 3;
      panel[HeaderEnd].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
      panel[HeaderEnd].Points = new List<PointF>();
      panel[HeaderEnd].ZOrder = 3;
      panel[LevelCh1].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
      panel[LevelCh1].ZOrder = 3;
      panel[LevelCh1].Points = new List<PointF>();
      panel[LevelCh2].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
      panel[LevelCh2].ZOrder = 3;
      panel[LevelCh2].Points = new List<PointF>();

      // Panel-wide lists for the fixed icons and the x legend text.
      panel.ListOfIconsAtPoints = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>();
      panel.PointsWithInformation = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();

      var lightOnHeight = Dalieco.Properties.Resources.LightOn.Height;
      var lightOnWidth = Dalieco.Properties.Resources.LightOn.Width;
      // Each light icon is two thirds of the left margin wide, with its height scaled by the same
      // ratio. The x offset moves it left of the y axis by its width plus half the unused margin,
      // which centres it in the margin.
      var lightOnDrawnWidth = panel.CoordinateOffset * 2 / 3;
      var lightOnDrawnHeight = lightOnHeight / (lightOnWidth / lightOnDrawnWidth);
      // The light-on icon is anchored at the top of the y axis.
      panel.ListOfIconsAtPoints.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(Dalieco.Properties.Resources.LightOn, new KeyValuePair<RectangleF, PointF>(new RectangleF(0, MaxPercent, lightOnDrawnWidth, lightOnDrawnHeight), new PointF(-lightOnDrawnWidth - ((panel.CoordinateOffset - lightOnDrawnWidth) / 2), lightOnDrawnHeight))));
      var lightOffHeight = Dalieco.Properties.Resources.LightOff.Height;
      var lightOffWidth = Dalieco.Properties.Resources.LightOff.Width;
      var lightOffDrawnWidth = panel.CoordinateOffset * 2 / 3;
      var lightOffDrawnHeight = lightOffHeight / (lightOffWidth / lightOffDrawnWidth);
      // The light-off icon is anchored at the bottom of the y axis.
      panel.ListOfIconsAtPoints.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(Dalieco.Properties.Resources.LightOff, new KeyValuePair<RectangleF, PointF>(new RectangleF(0, 0, lightOffDrawnWidth, lightOffDrawnHeight), new PointF(-lightOffDrawnWidth - ((panel.CoordinateOffset - lightOffDrawnWidth) / 2), lightOffDrawnHeight))));
      // The legend icon is drawn at 65 % of its resource size, anchored at the top right of the
      // plot and shifted by the right margin minus its width.
      var legendHeight = Dalieco.Properties.Resources.Legend.Height * 0.65f;
      var legendWidth = Dalieco.Properties.Resources.Legend.Width * 0.65f;
      panel.ListOfIconsAtPoints.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(Dalieco.Properties.Resources.Legend, new KeyValuePair<RectangleF, PointF>(new RectangleF(MaxPercent, MaxPercent, legendWidth, legendHeight), new PointF(panel.CoordinateOffsetRight - legendWidth, 0))));

      // Control.Show makes the hosted canvas visible.
      panel.Show();
    }

    /// <summary>
    /// Adds the regulated suffix after a space when the flag is set; otherwise returns the text
    /// unchanged.
    /// </summary>
    private static string AppendRegulated(string text, bool isLightRegulated)
    {
      if (isLightRegulated)
      {
        return text + " " + Syrovio.Dalieco.Properties.Resources.IDS_CanvasRegulated;
      }
      return text;
    }

    /// <summary>
    /// Same pattern with the offset suffix; FillValue uses it for percent-mode labels.
    /// </summary>
    private static string AppendOffset(string text, bool isLightRegulated)
    {
      if (isLightRegulated)
      {
        return text + " " + Syrovio.Dalieco.Properties.Resources.IDS_CanvasOffset;
      }
      return text;
    }

    /// <summary>
    /// Channel two's values depend on channel one's results, so channel one is computed first. Any
    /// exception ends the rebuild silently, and changes already made to the paths remain while the
    /// canvas isn't invalidated.
    /// </summary>
    private void PreparePaths()
    {
      try
      {
        // Path for channel one
        var onLevel = IsLightRegulated && IsLightRegulatedCh2 ? Math.Max(0, onLevelCh1 - offsetCh2) : onLevelCh1;
        // onLevel above: with both channels regulated, channel one is drawn lowered by the offset
        // and never below 0, so 100 - 30 gives 70 and 20 - 30 gives 0.
        float standBy1Level = 0;
        float standBy2Level = 0;
        // Without the timer no standby is drawn, so both standby levels stay 0.
        if (isTimerRunning)
        {
          // Regulated: the standby level is a percentage of the drawn on level, capped at 100, so
          // on 70 and standby 10 gives 70 * 0.1 = 7. Unregulated: the configured level is used as
          // it is.
          standBy1Level = IsLightRegulated ? Math.Min(MaxPercent, onLevel * (standBy1LevelCh1 / MaxPercent)) : standBy1LevelCh1;
          // A standby level below the channel minimum falls back to the off level.
          if (!IsStandBy1Ch1Available)
          {
            standBy1Level = offLevelCh1;
          }
          standBy2Level = IsLightRegulated ? Math.Min(MaxPercent, onLevel * (standBy2LevelCh1 / MaxPercent)) : standBy2LevelCh1;
          if (!IsStandBy2Ch1Available)
          {
            standBy2Level = offLevelCh1;
          }
        }
        // standBy1Value, standBy2Value and offValue feed the labels and keep the configured level
        // under regulation. offLevel feeds the drawing and uses the scaled level. An endless
        // standby replaces the off level in both, because the light never leaves that standby and
        // the cycle restarts from it.
        var standBy1Value = IsLightRegulated ? standBy1LevelCh1 : standBy1Level;
        var standBy2Value = IsLightRegulated ? standBy2LevelCh1 : standBy2Level;
        var offOrStandBy2Value = IsStandBy2Infinite ? standBy2Value : offLevelCh1;
        var offValue = IsStandBy1Infinite ? standBy1Value : offOrStandBy2Value;
        var offOrStandBy2Level = IsStandBy2Infinite ? standBy2Level : offLevelCh1;
        var offLevel = IsStandBy1Infinite ? standBy1Level : offOrStandBy2Level;

        // Channel one is drawn solid and flagged as channel one, which makes its regulation icons
        // depend only on IsLightRegulated.
        PreparePath(onLevel, standBy1Level, standBy2Level, offLevel, Ch1Name, DashStyle.Solid, true);

        // Path for channel two
        var onLevelCh2 = IsLightRegulatedCh2 || channelCoupling ? onLevelCh1 : this.onLevelCh2;
        // onLevelCh2 above shadows the field. When channel two is regulated or coupled, it takes
        // channel one's configured on level without the offset, so with both regulated the lines
        // differ by offsetCh2.
        var standBy1LevelCh2 = 0.0f;
        var standBy2LevelCh2 = 0.0f;
        if (isTimerRunning)
        {
          if (IsLightRegulatedCh2)
          {
            // Regulated channel two applies channel one's standby percentage to its own on level:
            // on 100 and standby 10 gives 10.
            standBy1LevelCh2 = Math.Min(MaxPercent, onLevelCh2 * (standBy1LevelCh1 / MaxPercent));
          }
          else if (channelCoupling)
          {
            // Coupled: channel two repeats channel one's computed standby level.
            standBy1LevelCh2 = standBy1Level;
          }
          else
          {
            // Independent: channel two uses its own standby level, or its off level when that
            // standby is below minValueCh2.
            standBy1LevelCh2 = IsStandBy1Ch2Available ? this.standBy1LevelCh2 : this.offLevelCh2;
          }

          if (IsLightRegulatedCh2)
          {
            standBy2LevelCh2 = Math.Min(MaxPercent, onLevelCh2 * (standBy2LevelCh1 / MaxPercent));
          }
          else if (channelCoupling)
          {
            standBy2LevelCh2 = standBy2Level;
          }
          else
          {
            standBy2LevelCh2 = IsStandBy2Ch2Available ? this.standBy2LevelCh2 : this.offLevelCh2;
          }
        }
        // As for channel one, a regulated label shows the configured standby level while the line
        // uses the scaled one. An endless standby replaces both the off value and the off level.
        var standBy1ValueCh2 = IsLightRegulatedCh2 ? this.standBy1LevelCh2 : standBy1LevelCh2;
        var offOrStandBy2ValueCh2 = IsStandBy2Infinite ? standBy2LevelCh2 : this.offLevelCh2;
        var offValueCh2 = IsStandBy1Infinite ? standBy1ValueCh2 : offOrStandBy2ValueCh2;
        // Regulated channel two ends at channel one's drawn off level rather than its own.
        var baseOffLevelCh2 = IsLightRegulatedCh2 ? offLevel : this.offLevelCh2;
        var offOrStandBy2LevelCh2 = IsStandBy2Infinite ? standBy2LevelCh2 : baseOffLevelCh2;
        var offLevelCh2 = IsStandBy1Infinite ? standBy1LevelCh2 : offOrStandBy2LevelCh2;

        // Channel two is dashed and flagged as not channel one, so its regulation icons appear
        // only when it is regulated or coupled.
        PreparePath(onLevelCh2, standBy1LevelCh2, standBy2LevelCh2, offLevelCh2, Ch2Name, DashStyle.Dash, false);

        (host.Child as Canvas.DALIecoCanvasPanel)[Ch1Name].FillColor1 = Color.FromArgb(255, Color.LightGray);
        (host.Child as Canvas.DALIecoCanvasPanel)[Ch1Name].FillColor2 = Color.FromArgb(255, Color.LightGray);
        (host.Child as Canvas.DALIecoCanvasPanel)[Ch2Name].FillColor1 = Color.FromArgb(255, Color.WhiteSmoke);
        (host.Child as Canvas.DALIecoCanvasPanel)[Ch2Name].FillColor2 = Color.FromArgb(255, Color.WhiteSmoke);

        // The channel with the higher on level gets ZOrder 1 and the other gets 2; on equal levels
        // channel two gets 1. The comparison uses channel one's configured level and channel two's
        // drawn level.
        if (onLevelCh1 > onLevelCh2)
        {
          (host.Child as Canvas.DALIecoCanvasPanel)[Ch1Name].ZOrder = 1;
          (host.Child as Canvas.DALIecoCanvasPanel)[Ch2Name].ZOrder = 2;
        }
        else
        {
          (host.Child as Canvas.DALIecoCanvasPanel)[Ch1Name].ZOrder = 2;
          (host.Child as Canvas.DALIecoCanvasPanel)[Ch2Name].ZOrder = 1;
        }

        // Headers, labels and legend read the same fields and Position, so they are rebuilt after
        // the paths in the same pass, before the single Invalidate.
        PrepareHeader();
        // PrepareLevels receives both the drawn heights and the label values, because under
        // regulation these differ.
        PrepareLevels(onLevel, standBy1Level, standBy2Level, offLevel, offValue, onLevelCh2, standBy1LevelCh2, standBy2LevelCh2, offLevelCh2, offValueCh2);
        PrepareXLegend();

        (host.Child as Canvas.DALIecoCanvasPanel).Invalidate();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Prepares a path based on the specific values.
    /// </summary>
    /// <param name="onLevel">The On level in percent.</param>
    /// <param name="standBy1Level">The StandBy level in percent.</param>
    /// <param name="standBy2Level">The StandBy2 level in percent.</param>
    /// <param name="offLevel">The Off level in percent.</param>
    /// <param name="name">The name.</param>
    /// <param name="style">The dash style.</param>
    /// <param name="isCh1">Is the path Channel 1, or it's Channel 2.</param>
    private void PreparePath(float onLevel, float standBy1Level, float standBy2Level, float offLevel, string name, DashStyle style, bool isCh1)
    {
      Canvas.DALIecoCanvasPanel panel = (host.Child as Canvas.DALIecoCanvasPanel);
      var path = panel[name];
      path.IsPointsRelative = true;
      // The previous font is disposed before a 7 point font replaces it, so repeated rebuilds
      // don't leave fonts behind.
      path.Font?.Dispose();
      path.Font = new Font(panel.DrawFont.FontFamily, 7);
      path.Color = Color.FromArgb(50, 50, 50);
      path.InformationInverted = true;
      // Points and icons are cleared because the same lists are reused on every rebuild.
      path.Points.Clear();
      path.ListOfIconsAtPointsWithOffset.Clear();

      path.Diameter = 2;
      path.FillPolygon = true;
      path.VerticalLines = true;
      path.ColorVerticalLines = Color.Black;
      path.Style = style;

      // The polygon starts and ends on the axis at 0, so the fill closes along it. Without the
      // timer and with fades on, the points are (0,0), (0,off), (13,off), (20,on), (24,on),
      // (48,on), (55,off), (100,off), (100,0).
      path.Points.Add(new PointF(Position(Positions.Zero), 0));
      path.Points.Add(new PointF(Position(Positions.Zero), offLevel));
      path.Points.Add(new PointF(Position(Positions.StartFadeToOn), offLevel));
      // The rise from the off level runs from StartFadeToOn to StartOn. With fades off both share
      // an x value and the edge is vertical.
      path.Points.Add(new PointF(Position(Positions.StartOn), onLevel));
      if (!isTimerRunning)
      {
        // Without the timer, an extra vertex at the on level marks the start of the switch-off
        // delay.
        path.Points.Add(new PointF(Position(Positions.StartSwitchOffDelay), onLevel));
      }
      path.Points.Add(new PointF(Position(Positions.StartFadeToStandBy1), onLevel));
      if (isTimerRunning)
      {
        // some is infinite. No more OFF!
        if (IsStandBy1Infinite || IsStandBy2Infinite) // Infinite
        {
          // StandBy non existent OFF level
          if (IsStandBy1Valid)
          {
            // With an endless standby, offLevel already holds that standby's level from
            // PreparePaths. The line steps down to standby one and then stays at the endless level
            // until End.
            path.Points.Add(new PointF(Position(Positions.StartStandBy1), standBy1Level));

            // Still standBy2
            path.Points.Add(new PointF(Position(Positions.StartFadeToStandBy2), standBy1Level));
            path.Points.Add(new PointF(Position(Positions.StartStandBy2), offLevel));
          }
          else // StandBy Off-Level is alive
          {
            // When standby one isn't valid, the line goes from the on level straight to the level
            // carried in offLevel.
            path.Points.Add(new PointF(Position(Positions.StartStandBy1), offLevel));
          }
        }
        else
        {
          // With no endless standby, DrawStandByPaths adds the standby steps and the final off.
          // The regulation flag passed here is always true, because this branch runs only with the
          // timer on.
          DrawStandByPaths(ref path, standBy1Level, standBy2Level, offLevel, IsLightRegulated || isTimerRunning, IsStandBy1Available, IsStandBy2Available);
        }
      }
      else
      {
        // Without the timer, the on phase fades straight to the off level.
        path.Points.Add(new PointF(Position(Positions.StartStandBy1), offLevel));
      }
      // Closing points: flat at offLevel up to End, then down to the axis.
      path.Points.Add(new PointF(Position(Positions.End), offLevel));
      path.Points.Add(new PointF(Position(Positions.End), 0));

      // Regulation icons are added for channel one whenever regulation is on, and for channel two
      // only when it is also regulated or coupled.
      if (IsLightRegulated && (isCh1 || isRegulatedCh2 || channelCoupling))
      {
        // The icons sit in the middle of the switch-off delay, for example (20 + 24) / 2 = 22
        // without the timer and with fades on.
        var startPosInText = (Position(Positions.StartOn) + Position(Positions.StartSwitchOffDelay)) / 2;
        var resourceIcon = Dalieco.Properties.Resources.LightRegulationUp;

        // The icons shrink to two thirds of their resource size. OffsetCloudSun keeps a gap
        // between them and the line.
        var width = resourceIcon.Width * 2f / 3f;
        var height = resourceIcon.Height * 2f / 3f;
        // The up icon is offset by its height plus the gap and the down icon by the gap the other
        // way, so the two sit on opposite sides of the on line.
        path.ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(resourceIcon, new KeyValuePair<RectangleF, PointF>(new RectangleF(startPosInText, onLevel, width, height), new PointF(-width / 2, height + OffsetCloudSun))));

        resourceIcon = Dalieco.Properties.Resources.LightRegulationDown;
        width = resourceIcon.Width * 2f / 3f;
        height = resourceIcon.Height * 2f / 3f;
        path.ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(resourceIcon, new KeyValuePair<RectangleF, PointF>(new RectangleF(startPosInText, onLevel, width, height), new PointF(-width / 2, -OffsetCloudSun))));
      }
    }

    /// <summary>
    /// Appends the standby and off vertices after the on phase when no standby is endless. Standby
    /// one counts only when valid, so a standby one with zero time skips both standbys and drops to
    /// offLevel at StartStandBy1.
    /// </summary>
    private void DrawStandByPaths(ref Canvas.CanvasPanel.Path path, float standBy1Level, float standBy2Level, float offLevel, bool isLightRegulated, bool isStandBy1Available, bool isStandBy2Available)
    {
      if (!isLightRegulated)
      {
        path.Points.Add(new PointF(Position(Positions.StartStandBy1), offLevel));
        return;
      }

      // The first checks read the properties and the later ones the passed flags; PreparePath
      // fills those flags from the same properties.
      if (IsStandBy1Available || IsStandBy2Available)
      {
        // StandBy 1 is available
        if (IsStandBy1Valid)
        {
          path.Points.Add(new PointF(Position(Positions.StartStandBy1), standBy1Level));

          // StandBy1 + StandBy2 is available
          if (isStandBy2Available)
          {
            // Standby one, then standby two, each entered through its fade. In the wide table with
            // fades on, these points lie at 40, 60 and 65.
            path.Points.Add(new PointF(Position(Positions.StartFadeToStandBy2), standBy1Level));
            path.Points.Add(new PointF(Position(Positions.StartStandBy2), standBy2Level));

            // StandBy 2. Time not zero.
            if (standBy2TimeSpan.HasValue)
            {
              // The fade to off and the off step are added only when standby two's time has a
              // value. A null time comes only from a byte of 180 or more.
              path.Points.Add(new PointF(Position(Positions.StartFadeToOff), standBy2Level));
              path.Points.Add(new PointF(Position(Positions.StartOff), offLevel));
            }
            // If StandBy 2's time is zero nothing will be added to the path
          }

          // Only StandBy1 available
          else
          {
            // StandBy 1. Time not zero.
            if (standBy1TimeSpan.HasValue)
            {
              // With only standby one available, Position collapses both standby two steps. The
              // fade to off then starts 28 after StartStandBy1: from 55 to 83, with off at 88 when
              // fades are on.
              path.Points.Add(new PointF(Position(Positions.StartFadeToOff), standBy1Level));
              path.Points.Add(new PointF(Position(Positions.StartOff), offLevel));
            }
            // If StandBy 1's time is zero nothing will be added to the path
          }
        }
        // StandBy Off-Level is alive
        else
        {
          // Standby one is invalid here because its time is zero, so the line drops to off at
          // StartStandBy1 even if standby two is available.
          path.Points.Add(new PointF(Position(Positions.StartStandBy1), offLevel));
        }
      }
      // StandBy Off-Level is alive
      else
      {
        path.Points.Add(new PointF(Position(Positions.StartStandBy1), offLevel));
      }
    }

    /// <summary>
    /// Rebuilds the five header bars across the top of the chart, each spanning the phase it names
    /// with its text centred above it. Each header path is cleared first, because FillHeader only
    /// adds to its lists.
    /// </summary>
    private void PrepareHeader()
    {
      Canvas.DALIecoCanvasPanel panel = (host.Child as Canvas.DALIecoCanvasPanel);

      // First Header
      string firstHeader = Syrovio.Dalieco.Properties.Resources.IDS_CanvasOff;
      // The start header names the endless standby when there is one. The standby two check here
      // uses channel one's availability only.
      panel[HeaderStart].PointsWithInformationFormated.Clear();
      panel[HeaderStart].Points.Clear();
      if (isTimerRunning)
      {
        if (IsStandBy1Available && IsStandBy1Infinite)
        {
          firstHeader = Syrovio.Dalieco.Properties.Resources.IDS_CanvasStandBy1;
        }
        else if (IsStandBy2Ch1Available && IsStandBy2Infinite)
        {
          firstHeader = Syrovio.Dalieco.Properties.Resources.IDS_CanvasStandBy2;
        }
      }
      // The start bar covers Zero to StartFadeToOn, for example 0 to 13 in the narrow table.
      FillHeader(HeaderStart, "START", firstHeader, Positions.Zero, Positions.StartFadeToOn);

      // Second Header
      panel[HeaderOn].PointsWithInformationFormated.Clear();
      panel[HeaderOn].Points.Clear();
      // The on bar runs from StartOn to StartFadeToStandBy1, so it includes the switch-off delay.
      FillHeader(HeaderOn, "ON", Syrovio.Dalieco.Properties.Resources.IDS_CanvasOn, Positions.StartOn, Positions.StartFadeToStandBy1);

      // Third Header
      panel[HeaderStandBy1].PointsWithInformationFormated.Clear();
      panel[HeaderStandBy1].Points.Clear();
      // The standby paths are cleared and styled even when no bar is added, so a standby that
      // becomes unavailable disappears on the next rebuild.
      panel[HeaderStandBy1].InformationInverted = true;
      panel[HeaderStandBy1].Color = Color.FromArgb(50, 50, 50);
      panel[HeaderStandBy1].Style = DashStyle.Solid;

      // 4th Header
      panel[HeaderStandBy2].PointsWithInformationFormated.Clear();
      panel[HeaderStandBy2].Points.Clear();
      panel[HeaderStandBy2].InformationInverted = true;
      panel[HeaderStandBy2].Color = Color.FromArgb(50, 50, 50);
      panel[HeaderStandBy2].Style = DashStyle.Solid;

      if (isTimerRunning)
      {
        if (IsStandBy1Available)
        {
          // Standby one's bar ends at End when endless, at the fade to standby two when that
          // standby exists, and otherwise at the fade to off.
          FillHeader(HeaderStandBy1, "STANDBY1", Syrovio.Dalieco.Properties.Resources.IDS_CanvasStandBy1, Positions.StartStandBy1, IsStandBy1Infinite ? Positions.End : IsStandBy2Available ? Positions.StartFadeToStandBy2 : Positions.StartFadeToOff);
        }

        if (IsStandBy2Available)
        {
          // Standby two's bar starts at StartStandBy2 and runs to End when endless, otherwise to
          // the fade to off.
          FillHeader(HeaderStandBy2, "STANDBY2", Syrovio.Dalieco.Properties.Resources.IDS_CanvasStandBy2, Positions.StartStandBy2, IsStandBy2Infinite ? Positions.End : Positions.StartFadeToOff);
        }
      }

      // Last Header
      panel[HeaderEnd].PointsWithInformationFormated.Clear();
      panel[HeaderEnd].Points.Clear();
      // lastPos and lastHeader are chosen below; the end bar always runs from lastPos to End.
      string lastHeader = string.Empty;
      Positions lastPos = Positions.Zero;
      if (isTimerRunning)
      {
        if (!IsStandBy1Infinite && !IsStandBy2Infinite)
        {
          // StandBy wird ohne Infinite berücksichtigt
          if (IsStandBy1Valid)
          {
            if (IsStandBy2Valid)
            {
              // Both standbys valid: the end bar starts at StartOff, and its text names standby
              // two when that standby's time is null.
              lastPos = Positions.StartOff;
              lastHeader = standBy2TimeSpan.HasValue ? Syrovio.Dalieco.Properties.Resources.IDS_CanvasOff : Syrovio.Dalieco.Properties.Resources.IDS_CanvasStandBy2;
            }
            else // nur StandBy 1 ist gesetzt
            {
              lastPos = Positions.StartOff;
              lastHeader = standBy1TimeSpan.HasValue ? Syrovio.Dalieco.Properties.Resources.IDS_CanvasOff : Syrovio.Dalieco.Properties.Resources.IDS_CanvasStandBy1;
            }
          }
          else if (!IsStandBy1Available)
          {
            // No standby one: the chart goes from on straight to off, so the end bar starts at
            // StartStandBy1.
            lastPos = Positions.StartStandBy1;
            lastHeader = Syrovio.Dalieco.Properties.Resources.IDS_CanvasOff;
          }
          else if (IsStandBy2Valid)
          {
            lastPos = Positions.StartOff;
            lastHeader = standBy2TimeSpan.HasValue ? Syrovio.Dalieco.Properties.Resources.IDS_CanvasOff : Syrovio.Dalieco.Properties.Resources.IDS_CanvasStandBy2;
          }
          else
          {
            lastPos = Positions.StartStandBy1;
            lastHeader = Syrovio.Dalieco.Properties.Resources.IDS_CanvasOff;
          }
        }
        // Man wird in einem Standby enden
        else if (IsStandBy1Available && IsStandBy1Infinite)
        {
          // An endless standby fills the rest of the chart, so the end bar starts where that
          // standby starts.
          lastPos = Positions.StartStandBy1;
          lastHeader = Syrovio.Dalieco.Properties.Resources.IDS_CanvasStandBy1;
        }
        else if (IsStandBy2Available && IsStandBy2Infinite)
        {
          lastPos = Positions.StartStandBy2;
          lastHeader = Syrovio.Dalieco.Properties.Resources.IDS_CanvasStandBy2;
        }
      }
      else
      {
        // Without the timer, the end bar starts where the on phase fades to off.
        lastPos = Positions.StartStandBy1;
        lastHeader = Syrovio.Dalieco.Properties.Resources.IDS_CanvasOff;
      }

      FillHeader(HeaderEnd, "END", lastHeader, lastPos, Positions.End);
    }

    /// <summary>
    /// Adds one centred level label at the middle of start and end, at height y. A non-empty text
    /// is used as given; otherwise the text is built from value, and NaN gives an empty label.
    /// pointName must be new in the path's dictionary, because Add throws on a repeated key.
    /// </summary>
    private void FillValue(string pathName, string pointName, Positions start, Positions end, float value, float y, bool isPercent = false, string text = null, bool isCh1 = true)
    {
      if (string.IsNullOrEmpty(text))
      {
        if (!float.IsNaN(value))
        {
          if (isPercent)
          {
            // Percent mode formats the value directly and then appends the unit and the offset
            // suffix. Callers use it for regulated channel two, whose value is offsetCh2.
            text = percentToString.Convert(Convert.ToDecimal(value), typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
            // When a converter returns the literal OFF, neither unit nor suffix is appended.
            if (text != "OFF")
            {
              text += Percent;
              text = AppendOffset(text, isCh1 ? IsLightRegulated : IsLightRegulatedCh2);
            }
          }
          else
          {
            // DALI mode converts the percentage back to a DALI value, formats it with the channel
            // minimum as converter parameter, then appends the unit and the regulated suffix.
            text = daliToString.Convert(percentToDali.ConvertBack(Convert.ToDecimal(value), typeof(decimal), null, System.Globalization.CultureInfo.CurrentUICulture), typeof(string), isCh1 ? minValueCh1 : minValueCh2, System.Globalization.CultureInfo.CurrentUICulture) as string;
            if (text != "OFF")
            {
              text += Percent;
              text = AppendRegulated(text, isCh1 ? IsLightRegulated : IsLightRegulatedCh2);
            }
          }
        }
        else
        {
          text = string.Empty;
        }
      }

      Canvas.DALIecoCanvasPanel panel = (host.Child as Canvas.DALIecoCanvasPanel);
      panel[pathName].InformationInverted = true;
      panel[pathName].Color = Color.FromArgb(50, 50, 50);
      panel[pathName].Style = DashStyle.Solid;
      StringFormat format = new StringFormat();
      format.LineAlignment = StringAlignment.Center;
      format.Alignment = StringAlignment.Center;
      panel[pathName].Diameter = HeaderDiameter;
      // x is the midpoint of the phase, so a standby one label running from 55 to 83 is placed at
      // 69.
      panel[pathName].PointsWithInformationFormated.Add(pointName, new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF((Position(end) + Position(start)) / 2, y), new PointF()), new KeyValuePair<string, StringFormat>(text, format)));
    }

    /// <summary>
    /// Draws one header bar along y = MaxPercent from start to end, with a label at its midpoint
    /// lifted by HeaderOffset. For example, the ON bar without the timer spans 20 to 48 with its
    /// text at 34. The caller clears the path first.
    /// </summary>
    private void FillHeader(string pathName, string pointName, string text, Positions start, Positions end)
    {
      Canvas.DALIecoCanvasPanel panel = (host.Child as Canvas.DALIecoCanvasPanel);
      panel[pathName].InformationInverted = true;
      panel[pathName].Color = Color.FromArgb(50, 50, 50);
      panel[pathName].Style = DashStyle.Solid;
      StringFormat format = new StringFormat();
      format.LineAlignment = StringAlignment.Center;
      format.Alignment = StringAlignment.Center;
      panel[pathName].Points.Add(new PointF(Position(start), MaxPercent));
      panel[pathName].Points.Add(new PointF(Position(end), MaxPercent));
      panel[pathName].Diameter = HeaderDiameter;
      panel[pathName].PointsWithInformationFormated.Add(pointName, new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF((Position(end) + Position(start)) / 2, MaxPercent), new PointF(0, -HeaderOffset)), new KeyValuePair<string, StringFormat>(text, format)));
    }

    /// <summary>
    /// Builds the level labels for both channels. The parameters hold the drawn heights and label
    /// values from PreparePaths and shadow the fields of the same names, so this. is used where the
    /// configured field is meant. Labels are placed at the drawn height so they follow the line.
    /// </summary>
    private void PrepareLevels(float onLevelCh1, float standBy1LevelCh1, float standBy2LevelCh1, float offLevelCh1, float offLevelValueCh1, float onLevelCh2, float standBy1LevelCh2, float standBy2LevelCh2, float offLevelCh2, float offLevelValueCh2)
    {
      Canvas.DALIecoCanvasPanel panel = host.Child as Canvas.DALIecoCanvasPanel;

      StringFormat levelFormat = new StringFormat();
      levelFormat.LineAlignment = StringAlignment.Center;
      levelFormat.Alignment = StringAlignment.Center;

      // Channel 1
      panel[LevelCh1].PointsWithInformationFormated.Clear();
      panel[LevelCh1].InformationInverted = true;
      panel[LevelCh1].Color = Color.FromArgb(50, 50, 50);

      // Start-Value
      if (offLevelValueCh1 >= MinDisplayLevel)
      {
        // The start label needs a value of at least 0.1. With an endless standby, the value is
        // that standby's level and also gets the regulated suffix.
        var value = daliToString.Convert(percentToDali.ConvertBack(Convert.ToDecimal(offLevelValueCh1), typeof(decimal), null, System.Globalization.CultureInfo.CurrentUICulture), typeof(string), minValueCh1, System.Globalization.CultureInfo.CurrentUICulture) as string;
        if (value != "OFF")
        {
          value += Percent;
          if (IsStandBy1Infinite || IsStandBy2Infinite)
          {
            value = AppendRegulated(value, IsLightRegulated);
          }
          // The text is built even without the timer but added only while the timer runs.
          if (isTimerRunning)
          {
            FillValue(LevelCh1, "STARTCh1", Positions.Zero, Positions.StartFadeToOn, offLevelCh1, offLevelCh1, false, value);
          }
        }
      }

      // On-Value
      string onLevelValue = IsLightRegulated ? Syrovio.Dalieco.Properties.Resources.IDS_CanvasRegulated : (daliToString.Convert(percentToDali.ConvertBack(Convert.ToDecimal(onLevelCh1), typeof(decimal), null, System.Globalization.CultureInfo.CurrentUICulture), typeof(string), minValueCh1, System.Globalization.CultureInfo.CurrentUICulture) as string) + Percent;
      // Under regulation the on label is only the regulated text, with no number; otherwise it is
      // the DALI-converted on level plus the unit. The text is passed in ready, so FillValue
      // doesn't rebuild it.
      FillValue(LevelCh1, "ONCh1", Positions.StartOn, Positions.StartFadeToStandBy1, onLevelCh1, onLevelCh1, false, onLevelValue);

      // StandBy1-Value
      if (isTimerRunning)
      {
        if (IsStandBy1Ch1Available)
        {
          // Under regulation the label shows the configured standby percentage but sits at the
          // scaled height, for example the text for 10 at a height of 7.
          FillValue(LevelCh1, "STANDBY1Ch1", Positions.StartStandBy1, IsStandBy1Infinite ? Positions.End : IsStandBy2Available ? Positions.StartFadeToStandBy2 : Positions.StartFadeToOff, IsLightRegulated ? this.standBy1LevelCh1 : standBy1LevelCh1, standBy1LevelCh1);
        }

        // StandBy2-Value
        if (IsStandBy2Ch1Available)
        {
          // Standby two follows the same rule, ending at End when endless and otherwise at the
          // fade to off.
          FillValue(LevelCh1, "STANDBY2Ch1", Positions.StartStandBy2, IsStandBy2Infinite ? Positions.End : Positions.StartFadeToOff, IsLightRegulated ? this.standBy2LevelCh1 : standBy2LevelCh1, standBy2LevelCh1);
        }
      }

      // End-Value
      if (offLevelValueCh1 >= MinDisplayLevel && !IsStandBy1Infinite && !IsStandBy2Infinite)
      {
        // The end label appears only without an endless standby. It starts at StartOff when a
        // standby runs its course and at StartStandBy1 otherwise.
        Positions pos = Positions.Zero;
        if (IsStandBy1Valid)
        {
          pos = Positions.StartOff;
        }
        else
        {
          pos = IsStandBy2Valid ? Positions.StartOff : Positions.StartStandBy1;
        }
        // This label is added directly with the converter output alone, without unit or suffix.
        panel[LevelCh1].PointsWithInformationFormated.Add("ENDCh1", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(
          new KeyValuePair<PointF, PointF>(new PointF((Position(pos) + Position(Positions.End)) / 2, offLevelCh1), new PointF()),
          new KeyValuePair<string, StringFormat>(daliToString.Convert(percentToDali.ConvertBack(Convert.ToDecimal(offLevelValueCh1), typeof(decimal), null, System.Globalization.CultureInfo.CurrentUICulture), typeof(string), minValueCh1, System.Globalization.CultureInfo.CurrentUICulture) as string, levelFormat)));
      }

      // Channel 2
      panel[LevelCh2].PointsWithInformationFormated.Clear();
      panel[LevelCh2].InformationInverted = true;
      panel[LevelCh2].Color = Color.FromArgb(50, 50, 50);

      // Start-Value
      if (offLevelValueCh2 >= MinDisplayLevel)
      {
        // With an endless standby, channel two's start label takes that standby's drawn level;
        // regulated channel two shows offsetCh2 as a percentage instead.
        float startValueCh2 = offLevelValueCh2;
        float startLevelCh2 = offLevelCh2;
        if (IsStandBy1Ch1Available && IsStandBy1Infinite)
        {
          startValueCh2 = IsLightRegulatedCh2 ? offsetCh2 : standBy1LevelCh2;
          startLevelCh2 = standBy1LevelCh2;
        }
        else if (IsStandBy2Ch1Available && IsStandBy2Infinite)
        {
          startValueCh2 = IsLightRegulatedCh2 ? offsetCh2 : standBy2LevelCh2;
          startLevelCh2 = standBy2LevelCh2;
        }
        // isPercent follows channel two's regulation, so its labels switch to percent formatting
        // with the offset suffix when it is regulated.
        FillValue(LevelCh2, "STARTCh2", Positions.Zero, Positions.StartFadeToOn, startValueCh2, startLevelCh2, IsLightRegulatedCh2, null, false);
      }

      // On-Value
      FillValue(LevelCh2, "ONCh2", Positions.StartOn, Positions.StartFadeToStandBy1, IsLightRegulatedCh2 ? offsetCh2 : onLevelCh2, onLevelCh2, IsLightRegulatedCh2, null, false);

      // StandBy1-Value
      if (isTimerRunning)
      {
        if (IsStandBy1Ch2Available)
        {
          // Regulated channel two always shows offsetCh2 as its label value, while the label
          // height still follows its drawn level.
          FillValue(LevelCh2, "STANDBY1Ch2", Positions.StartStandBy1, IsStandBy1Infinite ? Positions.End : IsStandBy2Available ? Positions.StartFadeToStandBy2 : Positions.StartFadeToOff, IsLightRegulatedCh2 ? offsetCh2 : standBy1LevelCh2, standBy1LevelCh2, IsLightRegulatedCh2, null, false);
        }

        // StandBy2-Value
        if (IsStandBy2Ch2Available)
        {
          FillValue(LevelCh2, "STANDBY2Ch2", Positions.StartStandBy2, IsStandBy2Infinite ? Positions.End : Positions.StartFadeToOff, IsLightRegulatedCh2 ? offsetCh2 : standBy2LevelCh2, standBy2LevelCh2, IsLightRegulatedCh2, null, false);
        }
      }

      // End-Value
      if (offLevelValueCh2 >= MinDisplayLevel && !IsLightRegulatedCh2 && !IsStandBy1Infinite && !IsStandBy2Infinite)
      {
        // Channel two's end label is skipped when channel two is regulated, as well as when a
        // standby is endless.
        Positions pos = Positions.Zero;
        if (IsStandBy1Valid)
        {
          pos = Positions.StartOff;
        }
        else
        {
          pos = IsStandBy2Valid ? Positions.StartOff : Positions.StartStandBy1;
        }
        FillValue(LevelCh2, "ENDCh2", pos, Positions.End, offLevelValueCh2, offLevelCh2, IsLightRegulatedCh2, null, false);
      }

      // Regulated channel two puts channel one's labels on top, 4 over 3. Otherwise the channel
      // with the lower or equal drawn on level gets 4.
      if (IsLightRegulatedCh2)
      {
        panel[LevelCh1].ZOrder = 4;
        panel[LevelCh2].ZOrder = 3;
      }
      else
      {
        if (onLevelCh1 <= onLevelCh2)
        {
          panel[LevelCh1].ZOrder = 4;
          panel[LevelCh2].ZOrder = 3;
        }
        else
        {
          panel[LevelCh1].ZOrder = 3;
          panel[LevelCh2].ZOrder = 4;
        }
      }
    }

    /// <summary>
    /// Rebuilds the icons and time texts under the x axis. Most icons are scaled so their drawn
    /// height is fixedSide with the aspect ratio kept. The RectangleF therefore takes scaledSide as
    /// its width and fixedSide as its height. For example, with CoordinateOffset 40 the height is
    /// 26.67 and a 32 by 32 icon becomes 26.67 square. offsetHeight, (40 - 26.67) / 2 = 6.67,
    /// centres it in the bottom margin.
    /// </summary>
    private void PrepareXLegend()
    {
      Canvas.DALIecoCanvasPanel panel = (host.Child as Canvas.DALIecoCanvasPanel);

      // Time
      Icon resourceIcon;
      // The first icon marks the start of the on phase: AutoOn for automatic motion detection and
      // ManualOn otherwise.
      var startPosInText = Position(Positions.StartFadeToOn);
      var largeIconSide = panel.CoordinateOffset * 2f / 3f;
      var offsetHeight = (panel.CoordinateOffset - largeIconSide) / 2;
      float fixedSide = largeIconSide;
      float scaledSide = 0f;
      // Both lists are cleared because the same keys are added again on every rebuild.
      panel[XLegendName].ListOfIconsAtPointsWithOffset.Clear();
      panel[XLegendName].PointsWithInformationFormated.Clear();
      if (IsMotionDetectionAuto)
      {
        resourceIcon = Syrovio.Dalieco.Properties.Resources.AutoOn;
      }
      else
      {
        resourceIcon = Syrovio.Dalieco.Properties.Resources.ManualOn;
      }

      fixedSide = largeIconSide;

      // The height is fixed at fixedSide and the width is scaled by the icon's aspect ratio.
      scaledSide = resourceIcon.Width / (resourceIcon.Height / fixedSide);
      panel[XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(resourceIcon, new KeyValuePair<RectangleF, PointF>(new RectangleF(startPosInText, 0, scaledSide, fixedSide), new PointF(-scaledSide / 2, -offsetHeight))));

      // ClockIcon
      if (!isTimerRunning)
      {
        resourceIcon = Syrovio.Dalieco.Properties.Resources.ManualOn;

        // Without the timer, the icon under the on phase depends on the mode; NotConfigured adds
        // nothing.
        switch (mode)
        {
          case Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes.NotConfigured:
            break;

          case Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes.DaliEco_EmergencyNoTwilight:
          case Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes.DaliEco_OfficeNoTwilight:
          case Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes.DaliEco_Standard:
          {
            // These modes show ManualOn where the on phase ends.
            startPosInText = Position(Positions.StartFadeToStandBy1);

            fixedSide = largeIconSide;
            scaledSide = resourceIcon.Width / (resourceIcon.Height / fixedSide);
            offsetHeight = (panel.CoordinateOffset - fixedSide) / 2;

            panel[XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(resourceIcon, new KeyValuePair<RectangleF, PointF>(new RectangleF(startPosInText, 0, scaledSide, fixedSide), new PointF(-scaledSide / 2, -offsetHeight))));
          }
          break;

          case Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes.DaliEco_OfficeAndMD_SyrovioPreDefined:
          case Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes.DaliEco_OfficeAndMD_DeadTimeSet:
          case Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes.DaliEco_OfficeAndMD_DeadTimeFactoryDefault:
          {
            // These modes put a clock at StartOn, with the switch-off delay printed beside it.
            startPosInText = Position(Positions.StartOn);
            resourceIcon = Syrovio.Dalieco.Properties.Resources.Clock;

            // Clocks are one third of the bottom margin high.
            fixedSide = panel.CoordinateOffset / 3;
            scaledSide = resourceIcon.Width / (resourceIcon.Height / fixedSide);
            offsetHeight = (panel.CoordinateOffset - fixedSide) / 2;

            panel[XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(resourceIcon, new KeyValuePair<RectangleF, PointF>(new RectangleF(startPosInText, 0, scaledSide, fixedSide), new PointF(0, -offsetHeight))));
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            // Nullable ToString gives an empty string for null, so an endless delay shows no time;
            // 5 minutes shows as 00:05:00.
            panel[XLegendName].PointsWithInformationFormated.Add("ONTIME", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(startPosInText, 0), new PointF(scaledSide + OffsetTimeToClock, panel.CoordinateOffset / 2)), new KeyValuePair<string, StringFormat>(switchOffDelayTimeSpan.ToString(), format)));
          }
          break;

          default:
            // Any other mode throws here. PreparePaths catches the exception, so that rebuild ends
            // before Invalidate.
            throw new IndexOutOfRangeException(mode.ToString());
        }
      }
      else
      {
        // With the timer on, an AutoOff icon sits at StartSwitchOffDelay.
        startPosInText = Position(Positions.StartSwitchOffDelay);
        // startIconWidth holds the drawn width of the start icon. It shifts the clock and its text
        // to the right of the auto-off icon.
        var startIconWidth = scaledSide;
        resourceIcon = Syrovio.Dalieco.Properties.Resources.AutoOff;

        fixedSide = panel.CoordinateOffset * 2 / 3;
        scaledSide = resourceIcon.Width / (resourceIcon.Height / fixedSide);
        offsetHeight = (panel.CoordinateOffset - fixedSide) / 2;

        panel[XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(resourceIcon, new KeyValuePair<RectangleF, PointF>(new RectangleF(startPosInText, 0, scaledSide, fixedSide), new PointF(-scaledSide / 2, -offsetHeight))));

        resourceIcon = Syrovio.Dalieco.Properties.Resources.Clock;
        fixedSide = panel.CoordinateOffset / 3;
        // For this clock the width is fixed and the height scaled, the reverse of the other icons,
        // so its RectangleF takes fixedSide as its width.
        scaledSide = resourceIcon.Height / (resourceIcon.Width / fixedSide);
        offsetHeight = (panel.CoordinateOffset - scaledSide) / 2;

        // The x offset -fixedSide / 2 + startIconWidth moves the clock to the right of the
        // auto-off icon.
        panel[XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(resourceIcon, new KeyValuePair<RectangleF, PointF>(new RectangleF(startPosInText, 0, fixedSide, scaledSide), new PointF(-fixedSide / 2 + startIconWidth, -offsetHeight))));
        StringFormat format = new StringFormat();
        format.LineAlignment = StringAlignment.Center;
        format.Alignment = StringAlignment.Near;
        // The text sits past the start icon, half the clock and the gap, and is vertically centred
        // in the bottom margin.
        panel[XLegendName].PointsWithInformationFormated.Add("ONTIME", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(startPosInText, 0), new PointF(startIconWidth + fixedSide / 2 + OffsetTimeToClock, panel.CoordinateOffset / 2)), new KeyValuePair<string, StringFormat>(switchOffDelayTimeSpan.ToString(), format)));
      }

      if (isTimerRunning)
      {
        if (IsStandBy1Available || IsStandBy2Available)
        {
          // Standby clocks appear only when standby one is neither endless nor zero. Standby two's
          // clock is nested inside, so it never shows without standby one's.
          if (!IsStandBy1Infinite && !IsStandBy1Time0)
          {
            startPosInText = Position(Positions.StartStandBy1);
            resourceIcon = Syrovio.Dalieco.Properties.Resources.Clock;

            fixedSide = panel.CoordinateOffset / 3;
            scaledSide = resourceIcon.Width / (resourceIcon.Height / fixedSide);
            offsetHeight = (panel.CoordinateOffset - fixedSide) / 2;

            panel[XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(resourceIcon, new KeyValuePair<RectangleF, PointF>(new RectangleF(startPosInText, 0, scaledSide, fixedSide), new PointF(0, -offsetHeight))));
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            // Standby one's time, for example 00:00:30 for a byte of 30.
            panel[XLegendName].PointsWithInformationFormated.Add("STANDBY1TIME", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(startPosInText, 0), new PointF(scaledSide + OffsetTimeToClock, panel.CoordinateOffset / 2)), new KeyValuePair<string, StringFormat>(standBy1TimeSpan.ToString(), format)));

            if (IsStandBy2Available)
            {
              if (!IsStandBy2Infinite && !IsStandBy2Time0)
              {
                startPosInText = Position(Positions.StartStandBy2);
                resourceIcon = Syrovio.Dalieco.Properties.Resources.Clock;

                fixedSide = panel.CoordinateOffset / 3;
                scaledSide = resourceIcon.Width / (resourceIcon.Height / fixedSide);
                offsetHeight = (panel.CoordinateOffset - fixedSide) / 2;

                panel[XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(resourceIcon, new KeyValuePair<RectangleF, PointF>(new RectangleF(startPosInText, 0, scaledSide, fixedSide), new PointF(0, -offsetHeight))));
                // The StringFormat created for standby one is reused for standby two's label.
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Near;
                panel[XLegendName].PointsWithInformationFormated.Add("STANDBY2TIME", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(startPosInText, 0), new PointF(scaledSide + OffsetTimeToClock, panel.CoordinateOffset / 2)), new KeyValuePair<string, StringFormat>(standBy2TimeSpan.ToString(), format)));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the x coordinate of a phase boundary by adding a fixed width to the previous
    /// boundary, recursing down to Zero. The wide table, used with the timer on and both standbys
    /// available, gives 0, 10, 15, 18, 35, 40, 60, 65, 85, 90, 100 with fades on. The narrow table
    /// gives 0, 13, 20, 24, 48, 55, 55, 55, 83, 88, 100. Fades off remove the fade widths, so End
    /// becomes 80 or 81.
    /// </summary>
    private float Position(Positions pos)
    {
      if (isTimerRunning && IsStandBy1Available && IsStandBy2Available)
      {
        switch (pos)
        {
          case Positions.Zero:
            return 0;

          case Positions.StartFadeToOn:
            return Position(pos - 1) + 10;

          case Positions.StartOn:
            // Fade steps add width only when fades are on.
            return Position(pos - 1) + (isFadeBetweenStatesAvailable ? 5f : 0);

          case Positions.StartSwitchOffDelay:
            return Position(pos - 1) + 3;

          case Positions.StartFadeToStandBy1:
            return Position(pos - 1) + 17;

          case Positions.StartStandBy1:
            return Position(pos - 1) + (isFadeBetweenStatesAvailable ? 5f : 0);

          case Positions.StartFadeToStandBy2:
            return Position(pos - 1) + 20;

          case Positions.StartStandBy2:
            return Position(pos - 1) + (isFadeBetweenStatesAvailable ? 5f : 0);

          case Positions.StartFadeToOff:
            return Position(pos - 1) + 20;

          case Positions.StartOff:
            return Position(pos - 1) + (isFadeBetweenStatesAvailable ? 5f : 0);

          case Positions.End:
            return Position(pos - 1) + 10;

          default:
            // Only a value outside the enum reaches this branch.
            throw new IndexOutOfRangeException(pos.ToString());
        }
      }
      else
      {
        switch (pos)
        {
          case Positions.Zero:
            return 0;

          case Positions.StartFadeToOn:
            return Position(pos - 1) + 13;

          case Positions.StartOn:
            return Position(pos - 1) + (isFadeBetweenStatesAvailable ? 7f : 0);

          case Positions.StartSwitchOffDelay:
            return Position(pos - 1) + 4;

          case Positions.StartFadeToStandBy1:
            return Position(pos - 1) + 24;

          case Positions.StartStandBy1:
            return Position(pos - 1) + (isFadeBetweenStatesAvailable ? 7f : 0);

          case Positions.StartFadeToStandBy2:
            // The narrow table gives standby two no width, so both of its steps equal
            // StartStandBy1.
            return Position(pos - 1);

          case Positions.StartStandBy2:
            return Position(pos - 1);

          case Positions.StartFadeToOff:
            return Position(pos - 1) + 28;

          case Positions.StartOff:
            return Position(pos - 1) + (isFadeBetweenStatesAvailable ? 5f : 0);

          case Positions.End:
            return Position(pos - 1) + 12;

          default:
            throw new IndexOutOfRangeException(pos.ToString());
        }
      }
    }

    /// <summary>
    /// Decodes a DALI time byte. Below 60 it counts seconds, 60 to 179 counts minutes as the byte
    /// minus 59, and 180 or above returns null for endless. For example, 30 gives 00:00:30, 60
    /// gives 1 minute, 179 gives 2 hours and 200 gives null.
    /// </summary>
    private TimeSpan? ConvertToTimeSpan(byte time)
    {
      TimeSpan timeSpan = new TimeSpan();
      if (time >= 180)
      {
        return null;
      }
      else if (time < 60)
      {
        timeSpan = new TimeSpan(0, 0, time).Duration();
      }
      else
      {
        timeSpan = new TimeSpan(0, time - 59, 0).Duration();
      }
      return timeSpan;
    }
  }
}
