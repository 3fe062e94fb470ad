/*
 * Draws a level-over-time chart for two channels, CH1 and CH2, on a
 * Syrovio.Dalieco.Canvas.DALIecoCanvasPanel that OnInitialized places in host.Child. Time phases
 * run along the X axis and levels from 0 to MaxPercent along the Y axis. Settings arrive through
 * dependency properties. Most callbacks copy the new value into a private field and call
 * PreparePaths, while the two axis captions go straight to the canvas. PreparePaths computes the
 * plotted level of each phase. PreparePath, PrepareHeader, PrepareLevels and PrepareXLegend then
 * clear and refill named canvas paths, using Position for x and the Is... properties to choose
 * which standby phases appear. Callbacks do nothing while host.Child is null, so changes only take
 * effect after OnInitialized.
 */
using Syrovio.Dali.Utils;
using Syrovio.Dalieco.Backend.Converter;
using Syrovio.Dalieco.Backend.Model;
using Syrovio.Dalieco.Backend.Properties;
using Syrovio.Dalieco.Canvas;
using Syrovio.Wpf.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows;
using AppResources = Syrovio.Dalieco.Properties.Resources;
using AutomationModes = Syrovio.Dalieco.Backend.Model.DaliecoModeDependentV1.AutomationModes;

namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for DALIecoCanvasPanel.xaml
    /// </summary>
    public partial class DALIecoCanvasPanel
    {
        #region Enums

        /// <summary>
        /// Phase boundaries on the time axis, in chronological order. Position turns each member
        /// into an x coordinate by adding a step to the value of pos - 1. Inserting or reordering
        /// members shifts every later coordinate and the labels centred between them.
        /// </summary>
        private enum Positions
        {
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
            End
        }

        /// <summary>
        /// Names the two layouts that Position chooses between. Position itself tests
        /// IsStandBy1Available &amp;&amp; IsStandBy2Available rather than reading this enum.
        /// </summary>
        private enum PositionsType
        {
            WithoutStandBy2,
            WithStandBy2
        }

        #endregion Enums

        #region Members

        /// <summary>
        /// Suffix appended to level label texts. The ENDCH1 label in PrepareLevels is built without
        /// it.
        /// </summary>
        private const string Percent = " %";
        /// <summary>
        /// Top of the Y scale. Levels are divided by it to get fractions of the on level, header
        /// bars are drawn at this y, and the LightOn icon is anchored here.
        /// </summary>
        private const float MaxPercent = 100.0f;
        /// <summary>
        /// Start and end level labels are added only when the resting value is at least this. An
        /// off level of 0 therefore gets no start or end label.
        /// </summary>
        private const float MinDisplayLevel = 0.1f;
        /// <summary>
        /// Diameter given to header and label paths. Half of it, 7, is subtracted in HeaderOffset.
        /// </summary>
        private const int HeaderDiameter = 14;
        /// <summary>
        /// Gap between the top of the plot area and the header circle, used by HeaderOffset.
        /// </summary>
        private const float HeaderDistanceToTop = 4f;
        /// <summary>
        /// Horizontal gap between a clock icon and the time text written next to it in
        /// PrepareXLegend.
        /// </summary>
        private const float OffsetTimeToClock = 4;
        /// <summary>
        /// Vertical spacing that keeps the cloud and sun icons apart around the on level in
        /// PreparePath.
        /// </summary>
        private const float OffsetCloudSun = 3;

        /// <summary>
        /// Keys for the canvas path indexer. Each names one path that OnInitialized creates and
        /// that the Prepare methods later clear and refill. XLegendName is also the key of the axis
        /// caption in the canvas PointsWithInformation.
        /// </summary>
        private const string CH1Name = "CH1";
        private const string CH2Name = "CH2";
        private const string XLegendName = "XLegend";
        private const string HeaderStart = "HeaderStart";
        private const string HeaderOn = "HeaderOn";
        private const string HeaderStandBy1 = "HeaderStandBy1";
        private const string HeaderStandBy2 = "HeaderStandBy2";
        private const string HeaderEnd = "HeaderEnd";
        private const string LevelCh1 = "LevelCh1";
        private const string LevelCh2 = "LevelCh2";

        /// <summary>
        /// Copy of BaseMode, changed only by the BaseModeDP callback. It changes the standby
        /// availability rules and which icons PrepareXLegend draws.
        /// </summary>
        private Syrovio.Dalieco.Backend.Model.DaliEcoConfigurationV1.Modes mode = Backend.Model.DaliEcoConfigurationV1.Modes.DeveloperMode;

        /// <summary>
        /// Turns a level back into a DALI value through ConvertBack. Each DALI-style label passes
        /// that result on to daliToString.
        /// </summary>
        private PercentToDaliConverter percentToDali = new PercentToDaliConverter();

        /// <summary>
        /// Formats the value from percentToDali as label text, using CultureInfo.CurrentUICulture.
        /// </summary>
        private DaliLevelConverter daliToString = new DaliLevelConverter();

        /// <summary>
        /// Formats plain percentages. FillValue uses it only when isPercent is true, which
        /// PrepareLevels passes for the regulated CH2 offset labels.
        /// </summary>
        private PercentConverter percentToString = new PercentConverter();

        /// <summary>
        /// Raw flags as set through the DPs. IsStandBy1Available and IsStandBy2Available combine
        /// them with mode, motion detection and the standby times before anything is drawn.
        /// </summary>
        private bool isStandBy1Available = false;
        private bool isStandBy2Available = false;

        /// <summary>
        /// Configured CH1 levels on the 0 to MaxPercent scale that PreparePaths divides by. These
        /// defaults hold until a level DP changes after initialisation. offLevelCh1 has no DP and
        /// stays 0.
        /// </summary>
        private float onLevelCh1 = 100;
        private float standBy1LevelCh1 = 10;
        private float standBy2LevelCh1 = 0;
        private float offLevelCh1 = 0;

        /// <summary>
        /// Configured CH2 levels. In regulated mode PreparePaths takes CH2's curve from CH1's
        /// values instead of onLevelCh2 and standBy2LevelCh2. offLevelCh2 has no DP and stays 0.
        /// </summary>
        private float onLevelCh2 = 100;
        private float standBy1LevelCh2 = 10;
        private float standBy2LevelCh2 = 0;
        private float offLevelCh2 = 0;

        /// <summary>
        /// In regulated mode PreparePaths subtracts this from the CH1 on level, and the CH2 labels
        /// show it as a percentage. The field starts at 30 while CH2OffsetDP defaults to -1, so 30
        /// holds until a value other than -1 arrives after initialisation.
        /// </summary>
        private float offsetCh2 = 30;

        /// <summary>
        /// Phase durations. Null means infinite, which ConvertToTimeSpan returns for codes of 0xB4
        /// and above. The switch-off delay is only used for the ONTIME legend text.
        /// </summary>
        private TimeSpan? switchOffDelayTimeSpan = new TimeSpan(0, 5, 0);

        /// <summary>
        /// A zero standby time makes IsStandBy1Time0 true and IsStandBy1Valid false. With these
        /// defaults the curve therefore skips the standby1 level even when the flag is set.
        /// </summary>
        private TimeSpan? standBy1TimeSpan = new TimeSpan(0, 0, 0);

        private TimeSpan? standBy2TimeSpan = new TimeSpan(0, 0, 0);

        /// <summary>
        /// Copied from LightRegulationMode. Any value other than LightRegulation_Off switches
        /// PreparePaths to the regulated formulas and adds the cloud and sun icons in PreparePath.
        /// </summary>
        private AutomationModes lightRegulation;

        /// <summary>
        /// Copied from PresentDetectionMode and compared with the LightRegulation_ members of the
        /// same enum. Anything but LightRegulation_Off counts as motion detection and adds the
        /// switch-off delay vertex and the AutoOff icon.
        /// </summary>
        private AutomationModes motionDetection;

        #endregion Members

        #region constructors

        /// <summary>
        /// Only loads the XAML. The canvas and its paths are created later in OnInitialized, and
        /// nothing is plotted until PreparePaths runs.
        /// </summary>
        public DALIecoCanvasPanel()
        {
            this.InitializeComponent();
        }

        #endregion constructors

        #region Properties

        #region Public CDP

        /// <summary>
        /// Unlike the value DPs, this callback does not go through PreparePaths. It rewrites the
        /// caption entry in the canvas PointsWithInformation and invalidates the canvas itself.
        /// </summary>
        public static DependencyProperty LabelXAxisDP = DependencyProperty.Register("XLegend", typeof(string), typeof(DALIecoCanvasPanel), new PropertyMetadata(string.Empty,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    // The old entry is removed first because Dictionary.Add throws on a key that
                    // already exists, so a second caption would otherwise fail.
                    if ((owner.host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel).PointsWithInformation.ContainsKey(DALIecoCanvasPanel.XLegendName))
                    {
                        (owner.host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel).PointsWithInformation.Remove(DALIecoCanvasPanel.XLegendName);
                    }
                    // The caption is anchored at x = 100, which equals Position(End) in both
                    // layouts, and shifted right by OffsetRight + 5 (25 with the values from
                    // OnInitialized). It is near-aligned and vertically centred.
                    var stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    (owner.host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel).PointsWithInformation.Add(DALIecoCanvasPanel.XLegendName, new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(100, 0), new PointF((owner.host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel).OffsetRight + 5f, 0)), new KeyValuePair<string, StringFormat>(e.NewValue as string, stringFormat)));
                    (owner.host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel).Invalidate();
                }
            }));

        /// <summary>
        /// Only hands the text to the canvas LabelAxisY and repaints. No curve or label is rebuilt.
        /// </summary>
        public static DependencyProperty LabelYAxisDP = DependencyProperty.Register("YLegend", typeof(string), typeof(DALIecoCanvasPanel), new PropertyMetadata(string.Empty,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    (owner.host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel).LabelAxisY = e.NewValue as string;

                    (owner.host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel).Invalidate();
                }
            }));

        /// <summary>
        /// The culture string is not stored. The callback only rebuilds, so that every converter
        /// call re-runs with CultureInfo.CurrentUICulture. WPF raises it only when the value
        /// actually changes.
        /// </summary>
        public static DependencyProperty CultureNameDP = DependencyProperty.Register("Culture", typeof(string), typeof(DALIecoCanvasPanel), new PropertyMetadata(null,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                    owner.PreparePaths();
            }));

        /// <summary>
        /// Stores the mode before rebuilding, because the availability rules and PrepareXLegend
        /// read the mode field, not the DP.
        /// </summary>
        public static DependencyProperty BaseModeDP = DependencyProperty.Register("BaseMode", typeof(DaliEcoConfigurationV1.Modes), typeof(DALIecoCanvasPanel), new PropertyMetadata(Backend.Model.DaliEcoConfigurationV1.Modes.DeveloperMode,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    owner.mode = (DaliEcoConfigurationV1.Modes)e.NewValue;
                    owner.PreparePaths();
                }
            }));

        /// <summary>
        /// The default LightRegulation_Off means a new control starts in unregulated mode.
        /// </summary>
        public static DependencyProperty RegulationModeDP = DependencyProperty.Register("LightRegulationMode", typeof(AutomationModes), typeof(DALIecoCanvasPanel), new PropertyMetadata(AutomationModes.LightRegulation_Off,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    owner.lightRegulation = (AutomationModes)e.NewValue;
                    owner.PreparePaths();
                }
            }));

        /// <summary>
        /// Shares the AutomationModes enum and its LightRegulation_ members with the regulation
        /// mode. Only LightRegulation_Off, _Automatic and _SemiAutomatic are tested by the
        /// properties below.
        /// </summary>
        public static DependencyProperty PresentDetectionModeDP = DependencyProperty.Register("PresentDetectionMode", typeof(AutomationModes), typeof(DALIecoCanvasPanel), new PropertyMetadata(AutomationModes.LightRegulation_Off,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    owner.motionDetection = (AutomationModes)e.NewValue;
                    owner.PreparePaths();
                }
            }));

        /// <summary>
        /// The raw byte code goes through ConvertToTimeSpan, so codes of 0xB4 and above give null.
        /// The AutoOff/ONTIME legend then prints an empty string, since Nullable.ToString returns
        /// "" without a value.
        /// </summary>
        public static DependencyProperty SwitchOffDelayDP = DependencyProperty.Register("SwitchOffDelay", typeof(byte), typeof(DALIecoCanvasPanel), new PropertyMetadata((byte)0,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    owner.switchOffDelayTimeSpan = owner.ConvertToTimeSpan((byte)e.NewValue);
                    owner.PreparePaths();
                }
            }));

        /// <summary>
        /// Setting the flag alone does not show standby1. IsStandBy1Available still applies the
        /// mode and motion-detection rules.
        /// </summary>
        public static DependencyProperty StandBy1AvailableDP = DependencyProperty.Register("StandBy1Available", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(false,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    owner.isStandBy1Available = (bool)e.NewValue;
                    owner.PreparePaths();
                }
            }));

        /// <summary>
        /// Same byte-to-TimeSpan conversion as the switch-off delay. Null makes standby1 infinite
        /// and 0 makes it a zero-time phase that is skipped.
        /// </summary>
        public static DependencyProperty StandBy1TimeDP = DependencyProperty.Register("StandBy1Time", typeof(byte), typeof(DALIecoCanvasPanel), new PropertyMetadata((byte)0,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    owner.standBy1TimeSpan = owner.ConvertToTimeSpan((byte)e.NewValue);
                    owner.PreparePaths();
                }
            }));

        /// <summary>
        /// Flag only. IsStandBy2Available also hides standby2 whenever standby1 is infinite.
        /// </summary>
        public static DependencyProperty StandBy2AvailableDP = DependencyProperty.Register("StandBy2Available", typeof(bool), typeof(DALIecoCanvasPanel), new PropertyMetadata(false,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    owner.isStandBy2Available = (bool)e.NewValue;
                    owner.PreparePaths();
                }
            }));

        /// <summary>
        /// Converted like StandBy1Time. Null makes standby2 infinite, which becomes the resting
        /// level when standby1 is not infinite.
        /// </summary>
        public static DependencyProperty StandBy2TimeDP = DependencyProperty.Register("StandBy2Time", typeof(byte), typeof(DALIecoCanvasPanel), new PropertyMetadata((byte)0,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    owner.standBy2TimeSpan = owner.ConvertToTimeSpan((byte)e.NewValue);
                    owner.PreparePaths();
                }
            }));

        /// <summary>
        /// Registered as float but read with Convert.ToByte, which rounds and throws
        /// OverflowException outside 0 to 255. The empty catch then drops the change and keeps the
        /// previous level. The byte is wrapped in DaliLevel and its double conversion is stored.
        /// </summary>
        public static DependencyProperty CH1OnLevelDP = DependencyProperty.Register("CH1OnLevel", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    try
                    {
                        var value = new DaliLevel(Convert.ToByte(e.NewValue));
                        owner.onLevelCh1 = (float)(double)(double)value;
                        owner.PreparePaths();
                    }
                    catch (Exception) { }
                }
            }));

        /// <summary>
        /// Same conversion as CH1OnLevelDP. In regulated mode PreparePaths reads this value as a
        /// percentage of the CH1 on level, not as a level.
        /// </summary>
        public static DependencyProperty CH1StandBy1LevelDP = DependencyProperty.Register("CH1StandBy1Level", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    try
                    {
                        var value = new DaliLevel(Convert.ToByte(e.NewValue));
                        owner.standBy1LevelCh1 = (float)(double)(double)value;
                        owner.PreparePaths();
                    }
                    catch (Exception) { }
                }
            }));

        /// <summary>
        /// Same conversion. In regulated mode it scales both channels' standby2 curve as a
        /// percentage of the on level.
        /// </summary>
        public static DependencyProperty CH1StandBy2LevelDP = DependencyProperty.Register("CH1StandBy2Level", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    try
                    {
                        var value = new DaliLevel(Convert.ToByte(e.NewValue));
                        owner.standBy2LevelCh1 = (float)(double)(double)value;
                        owner.PreparePaths();
                    }
                    catch (Exception) { }
                }
            }));

        /// <summary>
        /// Same conversion. Only the unregulated curve uses it, because regulated CH2 follows
        /// onLevelCh1.
        /// </summary>
        public static DependencyProperty CH2OnLevelDP = DependencyProperty.Register("CH2OnLevel", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    try
                    {
                        var value = new DaliLevel(Convert.ToByte(e.NewValue));
                        owner.onLevelCh2 = (float)(double)(double)value;
                        owner.PreparePaths();
                    }
                    catch (Exception) { }
                }
            }));

        /// <summary>
        /// Same conversion. In regulated mode it only feeds offLevelValueCh2, the value tested
        /// against MinDisplayLevel for CH2's start label. The CH2 standby1 curve then uses CH1's
        /// percentage.
        /// </summary>
        public static DependencyProperty CH2StandBy1LevelDP = DependencyProperty.Register("CH2StandBy1Level", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    try
                    {
                        var value = new DaliLevel(Convert.ToByte(e.NewValue));
                        owner.standBy1LevelCh2 = (float)(double)(double)value;
                        owner.PreparePaths();
                    }
                    catch (Exception) { }
                }
            }));

        /// <summary>
        /// Same conversion. Read only in unregulated mode. Regulated CH2 takes its standby2 curve
        /// from standBy2LevelCh1.
        /// </summary>
        public static DependencyProperty CH2StandBy2LevelDP = DependencyProperty.Register("CH2StandBy2Level", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)0,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    try
                    {
                        var value = new DaliLevel(Convert.ToByte(e.NewValue));
                        owner.standBy2LevelCh2 = (float)(double)(double)value;
                        owner.PreparePaths();
                    }
                    catch (Exception) { }
                }
            }));

        /// <summary>
        /// Stored as is, without the byte conversion or the exception guard of the level DPs.
        /// </summary>
        public static DependencyProperty CH2OffsetDP = DependencyProperty.Register("CH2Offset", typeof(float), typeof(DALIecoCanvasPanel), new PropertyMetadata((float)-1,
            (o, e) =>
            {
                var owner = o as DALIecoCanvasPanel;
                if (owner.host.Child != null)
                {
                    owner.offsetCh2 = (float)e.NewValue;
                    owner.PreparePaths();
                }
            }));

        /// <summary>
        /// Localized Culture "Culture"
        /// </summary>
        public string Culture
        {
            // Set-only wrapper, like each CLR property in this region. Current values can only be
            // read through GetValue on the DP fields.
            set
            {
                SetValue(CultureNameDP, value);
            }
        }

        /// <summary>
        /// Base operation mode
        /// </summary>
        public DaliEcoConfigurationV1.Modes BaseMode
        {
            set
            {
                // Goes to BaseModeDP, whose callback updates mode and rebuilds.
                SetValue(BaseModeDP, value);
            }
        }

        /// <summary>
        /// X axis legend
        /// </summary>
        public string XLegend
        {
            set
            {
                // Goes to LabelXAxisDP, whose callback places the caption without a full rebuild.
                SetValue(LabelXAxisDP, value);
            }
        }

        /// <summary>
        /// Y axis legend
        /// </summary>
        public string YLegend
        {
            set
            {
                // Goes to LabelYAxisDP, which only sets the canvas axis label.
                SetValue(LabelYAxisDP, value);
            }
        }

        /// <summary>
        /// Switch On Level
        /// </summary>
        public float CH1OnLevel
        {
            set
            {
                // A float here, but the callback rounds it to a byte before use.
                SetValue(CH1OnLevelDP, value);
            }
        }

        /// <summary>
        /// Switch off delay
        /// </summary>
        public byte SwitchOffDelay
        {
            set
            {
                // A byte code, not seconds. For example 30 means 30 s and 62 means 3 min, as
                // ConvertToTimeSpan shows.
                SetValue(SwitchOffDelayDP, value);
            }
        }

        /// <summary>
        /// StandBy1 available?
        /// </summary>
        public bool StandBy1Available
        {
            set
            {
                // Raw flag. The mode rules in IsStandBy1Available decide whether standby1 actually
                // appears.
                SetValue(StandBy1AvailableDP, value);
            }
        }

        /// <summary>
        /// StandBy2 available?
        /// </summary>
        public bool StandBy2Available
        {
            set
            {
                // Raw flag, combined with the rules in IsStandBy2Available.
                SetValue(StandBy2AvailableDP, value);
            }
        }

        /// <summary>
        /// Levelvalue for StandBy1
        /// </summary>
        public float CH1StandBy1Level
        {
            set
            {
                // Level in unregulated mode, percentage of the on level in regulated mode.
                SetValue(CH1StandBy1LevelDP, value);
            }
        }

        /// <summary>
        /// Levelvalue for StandBy2
        /// </summary>
        public float CH1StandBy2Level
        {
            set
            {
                // Level in unregulated mode, percentage of the on level in regulated mode.
                SetValue(CH1StandBy2LevelDP, value);
            }
        }

        /// <summary>
        /// Time for Standby1
        /// </summary>
        public byte StandBy1Time
        {
            set
            {
                // Byte code converted by ConvertToTimeSpan. A value of 0 hides the standby1 phase.
                SetValue(StandBy1TimeDP, value);
            }
        }

        /// <summary>
        /// Time for Standby2
        /// </summary>
        public byte StandBy2Time
        {
            set
            {
                // Byte code converted by ConvertToTimeSpan. A value of 0 hides the standby2 phase.
                SetValue(StandBy2TimeDP, value);
            }
        }

        /// <summary>
        /// Regulation mode
        /// </summary>
        public AutomationModes LightRegulationMode
        {
            set
            {
                // Stored in lightRegulation. Any value other than LightRegulation_Off enables the
                // regulated formulas.
                SetValue(RegulationModeDP, value);
            }
        }

        /// <summary>
        /// digital input mode
        /// </summary>
        public AutomationModes PresentDetectionMode
        {
            set
            {
                // Stored in motionDetection. The Automatic value also swaps the first axis icon to
                // AutoOn.
                SetValue(PresentDetectionModeDP, value);
            }
        }

        /// <summary>
        /// Value daylight channel on level
        /// </summary>
        public float CH2OnLevel
        {
            set
            {
                // Used for the CH2 curve only when regulation is off.
                SetValue(CH2OnLevelDP, value);
            }
        }

        /// <summary>
        /// Value daylight channel standby1 level
        /// </summary>
        public float CH2StandBy1Level
        {
            set
            {
                // Rounded to a byte by the callback like the other level properties.
                SetValue(CH2StandBy1LevelDP, value);
            }
        }

        /// <summary>
        /// Value daylight channel standby2 level
        /// </summary>
        public float CH2StandBy2Level
        {
            set
            {
                // Rounded to a byte by the callback like the other level properties.
                SetValue(CH2StandBy2LevelDP, value);
            }
        }

        /// <summary>
        /// Offset ch2
        /// </summary>
        public float CH2Offset
        {
            set
            {
                // The offset CH1 loses in regulated mode. It is also printed as a percentage on
                // the CH2 labels.
                SetValue(CH2OffsetDP, value);
            }
        }

        #endregion Public CDP

        #region Private

        /// <summary>
        /// Distance from the top of the plot to the header circle centre: OffsetTop minus the gap
        /// minus half the diameter, 40 - 4 - 7 = 29 with OffsetTop from OnInitialized. It reads
        /// host.Child, so it only works once the canvas is assigned.
        /// </summary>
        private float HeaderOffset
        {
            get
            {
                var panel = host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel;
                return panel.OffsetTop - HeaderDistanceToTop - (float)HeaderDiameter / 2;
            }
        }

        /// <summary>
        /// Exact opposite of IsMotionDetectionOff. Both compare motionDetection with
        /// LightRegulation_Off.
        /// </summary>
        private bool IsMotionDetection
        {
            get
            {
                return motionDetection != AutomationModes.LightRegulation_Off;
            }
        }

        private bool IsMotionDetectionOff
        {
            get
            {
                return motionDetection == AutomationModes.LightRegulation_Off;
            }
        }

        /// <summary>
        /// Chooses AutoOn rather than ManualOn as the first icon on the X axis.
        /// </summary>
        private bool IsMotionDetectionAuto
        {
            get
            {
                return motionDetection == AutomationModes.LightRegulation_Automatic;
            }
        }

        /// <summary>
        /// True only for the SemiAutomatic member.
        /// </summary>
        private bool IsMotionDetectionSemi
        {
            get
            {
                return motionDetection == AutomationModes.LightRegulation_SemiAutomatic;
            }
        }

        /// <summary>
        /// Same test as the percentLevel local in PreparePaths. It also chooses the regulated label
        /// suffixes.
        /// </summary>
        private bool IsLightRegulated
        {
            get
            {
                return lightRegulation != AutomationModes.LightRegulation_Off;
            }
        }

        /// <summary>
        /// Standby1 shows only when its flag is set and the mode allows it. In Architectural,
        /// Educational and Industrial mode that needs motion detection, or an infinite standby1
        /// time. Hotel, Developer and any unlisted mode leave it to the flag.
        /// </summary>
        private bool IsStandBy1Available
        {
            get
            {
                bool isAvailable = true;
                switch (mode)
                {
                    case DaliEcoConfigurationV1.Modes.ArchitecturalMode:
                    case DaliEcoConfigurationV1.Modes.EducationalMode:
                    case DaliEcoConfigurationV1.Modes.IndustrialMode:
                        // Example: motion detection off, flag set, time 5 s gives false here. The
                        // same setup with a null time gives true.
                        isAvailable = !IsMotionDetectionOff || (isStandBy1Available && !standBy1TimeSpan.HasValue);
                        break;

                    case DaliEcoConfigurationV1.Modes.HotelMode:
                        isAvailable = true;
                        break;

                    case DaliEcoConfigurationV1.Modes.DeveloperMode:
                        isAvailable = true;
                        break;

                    default: break;
                }

                return isStandBy1Available && isAvailable;
            }
        }

        /// <summary>
        /// True when standby1 shows and its time is infinite or non-zero. A zero time makes
        /// PreparePath jump past the standby1 level.
        /// </summary>
        private bool IsStandBy1Valid
        {
            get
            {
                return IsStandBy1Available ? !standBy1TimeSpan.HasValue || (standBy1TimeSpan.HasValue && standBy1TimeSpan.Value.Ticks != 0) : false;
            }
        }

        /// <summary>
        /// Standby2 never shows while standby1 is infinite. In Architectural, Educational and
        /// Industrial mode it also needs motion detection, or its flag together with either an
        /// available standby1 or an infinite standby2 time. Other modes only require the flag, so
        /// standby2 can show without standby1.
        /// </summary>
        private bool IsStandBy2Available
        {
            get
            {
                bool isAvailable = IsStandBy1Available;
                switch (mode)
                {
                    case DaliEcoConfigurationV1.Modes.ArchitecturalMode:
                    case DaliEcoConfigurationV1.Modes.EducationalMode:
                    case DaliEcoConfigurationV1.Modes.IndustrialMode:
                        isAvailable = !IsStandBy1Infinite && (!IsMotionDetectionOff || (isStandBy2Available && (isAvailable || !standBy2TimeSpan.HasValue)));
                        break;

                    case DaliEcoConfigurationV1.Modes.HotelMode:
                    case DaliEcoConfigurationV1.Modes.DeveloperMode:
                    default:
                        isAvailable = !IsStandBy1Infinite;
                        break;
                }

                return isStandBy2Available && isAvailable;
            }
        }

        /// <summary>
        /// True when standby2 shows and its time is infinite or non-zero, mirroring
        /// IsStandBy1Valid.
        /// </summary>
        private bool IsStandBy2Valid
        {
            get
            {
                return IsStandBy2Available ? !standBy2TimeSpan.HasValue || (standBy2TimeSpan.HasValue && standBy2TimeSpan.Value.Ticks != 0) : false;
            }
        }

        /// <summary>
        /// A null time on an available standby1. The chart then treats the standby1 level as the
        /// resting level: the sequence starts from it and returns to it, and no END header or end
        /// label is drawn.
        /// </summary>
        private bool IsStandBy1Infinite
        {
            get
            {
                return IsStandBy1Available && !standBy1TimeSpan.HasValue;
            }
        }

        /// <summary>
        /// True only for an available standby1 with a time of exactly zero ticks.
        /// </summary>
        private bool IsStandBy1Time0
        {
            get
            {
                return IsStandBy1Available ? standBy1TimeSpan.HasValue && standBy1TimeSpan.Value.Ticks == 0 : false;
            }
        }

        /// <summary>
        /// A null time on an available standby2. It becomes the resting level only when
        /// IsStandBy1Infinite is false, which IsStandBy2Available already requires.
        /// </summary>
        private bool IsStandBy2Infinite
        {
            get
            {
                return IsStandBy2Available && !standBy2TimeSpan.HasValue;
            }
        }

        /// <summary>
        /// Unlike IsStandBy1Time0, this is gated by the raw isStandBy2Available flag, not by the
        /// IsStandBy2Available rules.
        /// </summary>
        private bool IsStandBy2Time0
        {
            get
            {
                return isStandBy2Available ? standBy2TimeSpan.HasValue && standBy2TimeSpan.Value.Ticks == 0 : false;
            }
        }

        #endregion Private

        #endregion Properties

        #region Methods

        #region Overrides

        /// <summary>
        /// Creates the canvas once the XAML is initialised. The Prepare methods only clear and
        /// refill the paths, lists and dictionaries, so each one is created here. PreparePaths is
        /// not called, so the curves stay empty until a property changes afterwards.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // create new canvasPanel
            var panel = new Syrovio.Dalieco.Canvas.DALIecoCanvasPanel();
            // From here on the DP callbacks act instead of returning early.
            this.host.Child = panel;

            // Layout margins read back later: OffsetTop feeds HeaderOffset, OffsetRight the X
            // caption, CoordinateOffsetRight the legend icon, and CoordinateOffset the icon sizes
            // here and in PrepareXLegend.
            panel.CoordinateOffsetTop = 10f;
            panel.OffsetTop = 40f;

            panel.CoordinateOffsetRight = 50f;
            panel.OffsetRight = 20f;

            panel.CoordinateOffset = 40f;
            panel.CoordinateSystemDiameter = 2;

            panel.OffsetLabelAxisX = 13f;
            panel.OffsetLabelAxisY = 10f;
            panel.ColorCoordinateSystem = System.Drawing.Color.Black;

            // Append the path
            panel[CH1Name] = new Canvas.CanvasPanel.Path(null, CH1Name, false);
            // CH1 and CH2 hold the filled curves. PreparePath clears both lists on every rebuild
            // before adding points.
            panel[CH1Name].Points = new List<PointF>();
            panel[CH1Name].ListOfIconsAtPointsWithOffset = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>();

            panel[CH2Name] = new Canvas.CanvasPanel.Path(null, CH2Name, false);
            panel[CH2Name].Points = new List<PointF>();
            panel[CH2Name].ListOfIconsAtPointsWithOffset = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>();

            // Holds the X-axis icons and time texts that PrepareXLegend rebuilds.
            panel[XLegendName] = new Canvas.CanvasPanel.Path(null, XLegendName, true);

            // Header paths take (0, HeaderOffset) as an extra argument. HeaderOffset can be read
            // here because host.Child and OffsetTop are already set, giving (0, 29).
            panel[DALIecoCanvasPanel.HeaderStart] = new Canvas.CanvasPanel.Path(null, DALIecoCanvasPanel.HeaderStart, true, new PointF(0f, HeaderOffset));
            panel[DALIecoCanvasPanel.HeaderOn] = new Canvas.CanvasPanel.Path(null, DALIecoCanvasPanel.HeaderOn, true, new PointF(0, HeaderOffset));
            panel[DALIecoCanvasPanel.HeaderStandBy1] = new Canvas.CanvasPanel.Path(null, DALIecoCanvasPanel.HeaderStandBy1, true, new PointF(0, HeaderOffset));
            panel[DALIecoCanvasPanel.HeaderStandBy2] = new Canvas.CanvasPanel.Path(null, DALIecoCanvasPanel.HeaderStandBy2, true, new PointF(0, HeaderOffset));
            panel[DALIecoCanvasPanel.HeaderEnd] = new Canvas.CanvasPanel.Path(null, DALIecoCanvasPanel.HeaderEnd, true, new PointF(0, HeaderOffset));

            panel[DALIecoCanvasPanel.LevelCh1] = new Canvas.CanvasPanel.Path(null, DALIecoCanvasPanel.LevelCh1, true);
            panel[DALIecoCanvasPanel.LevelCh2] = new Canvas.CanvasPanel.Path(null, DALIecoCanvasPanel.LevelCh2, true);

            panel[XLegendName].ListOfIconsAtPointsWithOffset = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>();
            panel[XLegendName].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();

            // Path for Header
            panel[DALIecoCanvasPanel.HeaderStart].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
            panel[DALIecoCanvasPanel.HeaderStart].Points = new List<PointF>();
            // Headers and level labels start at ZOrder 3, above the values 1 and 2 that
            // PreparePaths gives the curves. PrepareLevels later moves one label path to 4.
            panel[DALIecoCanvasPanel.HeaderStart].ZOrder = 3;
            panel[DALIecoCanvasPanel.HeaderOn].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
            panel[DALIecoCanvasPanel.HeaderOn].Points = new List<PointF>();
            panel[DALIecoCanvasPanel.HeaderOn].ZOrder = 3;
            panel[DALIecoCanvasPanel.HeaderStandBy1].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
            panel[DALIecoCanvasPanel.HeaderStandBy1].Points = new List<PointF>();
            panel[DALIecoCanvasPanel.HeaderStandBy1].ZOrder = 3;
            panel[DALIecoCanvasPanel.HeaderStandBy2].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
            panel[DALIecoCanvasPanel.HeaderStandBy2].Points = new List<PointF>();
            panel[DALIecoCanvasPanel.HeaderStandBy2].ZOrder = 3;
            panel[DALIecoCanvasPanel.HeaderEnd].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
            panel[DALIecoCanvasPanel.HeaderEnd].Points = new List<PointF>();
            panel[DALIecoCanvasPanel.HeaderEnd].ZOrder = 3;

            panel[DALIecoCanvasPanel.LevelCh1].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
            panel[DALIecoCanvasPanel.LevelCh1].ZOrder = 3;

            panel[DALIecoCanvasPanel.LevelCh1].Points = new List<PointF>();

            panel[DALIecoCanvasPanel.LevelCh2].PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
            panel[DALIecoCanvasPanel.LevelCh2].ZOrder = 3;
            panel[DALIecoCanvasPanel.LevelCh2].Points = new List<PointF>();

            panel.ListOfIconsAtPoints = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>();
            // Canvas-level entries. The LabelXAxisDP callback writes the X caption here under
            // XLegendName.
            panel.PointsWithInformation = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();



            // Y-axis icons are two thirds of CoordinateOffset wide (26.67 for 40), with height
            // kept to the image aspect ratio. The x offset -w - (40 - w) / 2 = -33.33 is the icon
            // width plus half the margin left over. LightOn is anchored at y = MaxPercent.
            float width = panel.CoordinateOffset * 2 / 3;
            float height = AppResources.LightOn.Height / (AppResources.LightOn.Width / width);
            panel.ListOfIconsAtPoints.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                AppResources.LightOn, new KeyValuePair<RectangleF, PointF>(
                    new RectangleF(0, MaxPercent, width, height), new PointF(-width - ((panel.CoordinateOffset - width) / 2), height))));

            width = panel.CoordinateOffset * 2 / 3;
            // Same sizing for LightOff, anchored at y = 0 so the two icons mark the ends of the Y
            // scale.
            height = AppResources.LightOff.Height / (AppResources.LightOff.Width / width);

            panel.ListOfIconsAtPoints.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                AppResources.LightOff, new KeyValuePair<RectangleF, PointF>(
                    new RectangleF(0, 0, width, height), new PointF(-width - ((panel.CoordinateOffset - width) / 2), height))));

            // The legend image is drawn at 65 % of its size at (MaxPercent, MaxPercent). It is
            // shifted by CoordinateOffsetRight minus its width, 50 - w.
            width = AppResources.Legend.Width * 0.65f;
            height = AppResources.Legend.Height * 0.65f;

            panel.ListOfIconsAtPoints.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                AppResources.Legend, new KeyValuePair<RectangleF, PointF>(
                    new RectangleF(MaxPercent, MaxPercent, width, height), new PointF(panel.CoordinateOffsetRight - width, 0))));

            // Shows the canvas with empty curves. Content appears after the first rebuild.
            panel.Show();
        }

        /// <summary>
        /// Adds the regulated resource text after a space when regulation is on. FillValue uses it
        /// for DALI-style values and AppendOffset for percentage offsets.
        /// </summary>
        private static string AppendRegulated(string text, bool isLightRegulated)
        {
            return isLightRegulated ? text + " " + Resources.IDS_CanvasRegulated : text;
        }

        /// <summary>
        /// Same pattern with the offset resource text. It is applied only to isPercent labels.
        /// </summary>
        private static string AppendOffset(string text, bool isLightRegulated)
        {
            return isLightRegulated ? text + " " + Resources.IDS_CanvasOffset : text;
        }

        #endregion Overrides

        #region Privates

        /// <summary>
        /// Central rebuild called by most value callbacks. It computes the plotted height of each
        /// phase for both channels, then refreshes curves, colours and z-order, headers, level
        /// labels and axis icons in that order, and invalidates. Any exception is swallowed, which
        /// leaves whatever was rebuilt so far and skips Invalidate.
        /// </summary>
        private void PreparePaths()
        {
            try
            {
                // Example, regulated with onLevelCh1 100, offsetCh2 30 and standBy1LevelCh1 10:
                // diffOnLevel = 70 and diffStandby1Ch1 = 70 * 10 / 100 = 7. Unregulated, the
                // configured levels are used unchanged. Math.Max keeps the on level from going
                // below 0.
                var percentLevel = lightRegulation != AutomationModes.LightRegulation_Off;
                var diffOnLevel = percentLevel ? Math.Max(0, onLevelCh1 - offsetCh2) : onLevelCh1;
                var diffStandby1Ch1 = percentLevel ? diffOnLevel * (standBy1LevelCh1 / MaxPercent) : standBy1LevelCh1;
                var diffStandby2Ch1 = percentLevel ? diffOnLevel * (standBy2LevelCh1 / MaxPercent) : standBy2LevelCh1;
                // The ...LevelValue variables keep the configured percentage for labels, while the
                // diff... values are heights to plot. Regulated, that is 10 for the label and 7
                // for the curve.
                var diffStandby1LevelValueCh1 = percentLevel ? standBy1LevelCh1 : diffStandby1Ch1;
                // Both resting values are the standby1 level if standby1 is infinite, else the
                // standby2 level if standby2 is infinite, else the off level. offLevelValue is for
                // labels and diffOff is for the curve. Standby1 is tested last so that it wins.
                var diffStandby2LevelValueCh1 = percentLevel ? standBy2LevelCh1 : diffStandby2Ch1;
                // Check wheter the standby2 has a  infinite time
                var offOrStandBy2ValueCh1 = IsStandBy2Infinite ? diffStandby2LevelValueCh1 : offLevelCh1;
                // Check wheter the standby1 has a infinite time
                var offLevelValueCh1 = IsStandBy1Infinite ? diffStandby1LevelValueCh1 : offOrStandBy2ValueCh1;

                // Check wheter the standby2 has a infinite time
                var diffOffOrStandBy2LevelCh1 = IsStandBy2Infinite ? diffStandby2Ch1 : offLevelCh1;
                // Check wheter the standby1 has a infinite time
                var diffOffLevelCh1 = IsStandBy1Infinite ? diffStandby1Ch1 : diffOffOrStandBy2LevelCh1;

                // CH1 is drawn solid. PreparePath receives the resting level as offLevel, so an
                // infinite standby keeps the start and the tail at that level instead of 0.
                PreparePath(diffOnLevel, diffStandby1Ch1, diffStandby2Ch1, diffOffLevelCh1, CH1Name, DashStyle.Solid);

                // Regulated CH2 uses the full CH1 on level (100 in the example), while CH1 itself
                // is drawn at 100 - offsetCh2.
                var diffOnLevelCh2 = percentLevel ? onLevelCh1 : onLevelCh2;

                // The standby heights are the same percentages of the CH2 on level, capped at
                // MaxPercent. Example: min(100, 100 * 10 / 100) = 10.
                var diffStandby1Ch2 = percentLevel ? Math.Min(MaxPercent, diffOnLevelCh2 * (standBy1LevelCh1 / MaxPercent)) : standBy1LevelCh2;
                var diffStandby2Ch2 = percentLevel ? Math.Min(MaxPercent, diffOnLevelCh2 * (standBy2LevelCh1 / MaxPercent)) : standBy2LevelCh2;
                // Regulated, the label value is the CH2 field. It only feeds offLevelValueCh2 when
                // standby1 is infinite.
                var diffStandby1LevelValueCh2 = percentLevel ? standBy1LevelCh2 : diffStandby1Ch2;

                // Check wheter the standby2 has a infinite time
                var offOrStandBy2ValueCh2 = IsStandBy2Infinite ? diffStandby2Ch2 : offLevelCh2;
                // Check wheter the standby1 has a infinite time
                var offLevelValueCh2 = IsStandBy1Infinite ? diffStandby1LevelValueCh2 : offOrStandBy2ValueCh2;

                // Regulated CH2 rests at CH1's plotted off level, so both channels meet there.
                // Unregulated it uses offLevelCh2.
                var diffBaseOffLevelCh2 = percentLevel ? diffOffLevelCh1 : offLevelCh2;
                // Check wheter the standby2 has a infinite time
                var diffOffOrStandBy2LevelCh2 = IsStandBy2Infinite ? diffStandby2Ch2 : diffBaseOffLevelCh2;
                // Check wheter the standby1 has a infinite time
                var diffOffLevelCh2 = IsStandBy1Infinite ? diffStandby1Ch2 : diffOffOrStandBy2LevelCh2;

                // CH2 is drawn dashed, from the same phase layout and rules as CH1.
                PreparePath(diffOnLevelCh2, diffStandby1Ch2, diffStandby2Ch2, diffOffLevelCh2, CH2Name, DashStyle.Dash);

                ((host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel)[CH1Name].FillColor1) = System.Drawing.Color.FromArgb(255, System.Drawing.Color.LightGray);
                ((host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel)[CH1Name].FillColor2) = System.Drawing.Color.FromArgb(255, System.Drawing.Color.LightGray);
                ((host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel)[CH2Name].FillColor1) = System.Drawing.Color.FromArgb(255, System.Drawing.Color.WhiteSmoke);
                ((host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel)[CH2Name].FillColor2) = System.Drawing.Color.FromArgb(255, System.Drawing.Color.WhiteSmoke);
                // The curves swap ZOrder 1 and 2 by on level. Regulated, diffOnLevelCh2 equals
                // onLevelCh1, so the test fails and CH1 gets 2.
                if (onLevelCh1 > diffOnLevelCh2)
                {
                    ((host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel)[CH1Name].ZOrder) = 1;
                    ((host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel)[CH2Name].ZOrder) = 2;
                }
                else
                {
                    ((host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel)[CH1Name].ZOrder) = 2;
                    ((host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel)[CH2Name].ZOrder) = 1;
                }

                // Each step below clears its own paths before adding. PrepareLevels gets the
                // plotted heights as arguments and reads the configured levels from the fields.
                PrepareHeader();
                PrepareLevels(diffOnLevel, diffStandby1Ch1, diffStandby2Ch1, diffOffLevelCh1, offLevelValueCh1,
                    diffOnLevelCh2, diffStandby1Ch2, diffStandby2Ch2, diffOffLevelCh2, offLevelValueCh2);
                PrepareXLegend();

                (host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel).Invalidate();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds one channel curve as a closed outline. It starts on the axis at x = 0, rises to
        /// offLevel, fades to onLevel, steps through the standby phases that the Is... properties
        /// allow, and drops back to 0 at End so FillPolygon has a closed shape.
        /// </summary>
        private void PreparePath(float onLevel, float standBy1Level, float standBy2Level, float offLevel, string name, DashStyle style)
        {
            var panel = host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel;
            var path = (host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel)[name];
            path.IsPointsRelative = true;
            // The previous font is disposed before a new one replaces it on each rebuild. On the
            // first call the Font is null and the ?. skips the call.
            path.Font?.Dispose();
            path.Font = new System.Drawing.Font(panel.DrawFont.FontFamily, 7);
            path.Color = System.Drawing.Color.FromArgb(50, 50, 50);
            path.InformationInverted = true;
            // Clearing both lists is what keeps repeated rebuilds from adding duplicate points and
            // icons.
            path.Points.Clear();
            path.ListOfIconsAtPointsWithOffset.Clear();
            path.Diameter = 2;
            path.FillPolygon = true;
            path.VerticalLines = true;
            path.ColorVerticalLines = System.Drawing.Color.Black;
            path.Style = style;
            // The first vertices form the start plateau at the resting level, from x = 0 to
            // StartFadeToOn. The slope to StartOn is the fade to the on level.
            path.Points.Add(new PointF(Position(Positions.Zero), 0));
            path.Points.Add(new PointF(Position(Positions.Zero), offLevel));
            path.Points.Add(new PointF(Position(Positions.StartFadeToOn), offLevel));
            path.Points.Add(new PointF(Position(Positions.StartOn), onLevel));

            // With motion detection a vertex is added at StartSwitchOffDelay on the same level.
            // This splits the on plateau where PrepareXLegend places the AutoOff icon.
            if (motionDetection != AutomationModes.LightRegulation_Off)
            {
                path.Points.Add(new PointF(Position(Positions.StartSwitchOffDelay), onLevel));
            }

            // The on plateau ends at StartFadeToStandBy1. From here the line slopes to whichever
            // level follows.
            path.Points.Add(new PointF(Position(Positions.StartFadeToStandBy1), onLevel));

            // With an infinite standby, offLevel already equals that standby's level. If standby1
            // is infinite, the slope to StartStandBy2 stays at its level. If only standby2 is
            // infinite, it ends at the standby2 level. An invalid standby1 goes straight to
            // offLevel at StartStandBy1.
            if (IsStandBy1Infinite || IsStandBy2Infinite)
            {
                // Standby1 infinite
                if (IsStandBy1Valid)
                {
                    path.Points.Add(new PointF(Position(Positions.StartStandBy1), standBy1Level));
                    path.Points.Add(new PointF(Position(Positions.StartFadeToStandBy2), standBy1Level));
                    path.Points.Add(new PointF(Position(Positions.StartStandBy2), offLevel));
                }
                else
                {
                    // Standby1 0 time, goto off
                    path.Points.Add(new PointF(Position(Positions.StartStandBy1), offLevel));
                }
            }
            else
            {
                // Standby1 has  time, go further
                if (IsStandBy1Valid)
                {
                    // Standby1 determined
                    path.Points.Add(new PointF(Position(Positions.StartStandBy1), standBy1Level));

                    // Standby2 available?
                    if (IsStandBy2Valid)
                    {
                        // Finite standbys step down in order: standby1 until StartFadeToStandBy2,
                        // standby2 until StartFadeToOff, then offLevel from StartOff.
                        path.Points.Add(new PointF(Position(Positions.StartFadeToStandBy2), standBy1Level));
                        path.Points.Add(new PointF(Position(Positions.StartStandBy2), standBy2Level));

                        // Standby2 with times?
                        if (standBy2TimeSpan.HasValue)
                        {
                            path.Points.Add(new PointF(Position(Positions.StartFadeToOff), standBy2Level));
                            path.Points.Add(new PointF(Position(Positions.StartOff), offLevel));
                        }
                    }
                    else if (standBy1TimeSpan.HasValue)
                    {
                        // Without a valid standby2, the standby1 level holds until StartFadeToOff
                        // before the drop to off.
                        path.Points.Add(new PointF(Position(Positions.StartFadeToOff), standBy1Level));
                        path.Points.Add(new PointF(Position(Positions.StartOff), offLevel));
                    }
                }
                else
                    // Standby1 0 time, goto off
                    if (IsStandBy2Valid)
                    {
                        // A zero-time standby1 is skipped, so the curve goes straight to the
                        // standby2 level at StartStandBy1.
                        path.Points.Add(new PointF(Position(Positions.StartStandBy1), standBy2Level));
                        if (standBy2TimeSpan.HasValue)
                        {
                            path.Points.Add(new PointF(Position(Positions.StartFadeToOff), standBy2Level));
                            path.Points.Add(new PointF(Position(Positions.StartOff), offLevel));
                        }
                    }
                    else { path.Points.Add(new PointF(Position(Positions.StartStandBy1), offLevel)); }
            }

            // The curve returns to the resting level at End and then down to 0, closing the filled
            // area.
            path.Points.Add(new PointF(Position(Positions.End), offLevel));
            path.Points.Add(new PointF(Position(Positions.End), 0));

            // Regulated curves get a cloud and a sun icon on the on level.
            if (IsLightRegulated)
            {
                // Their x is midway between StartOn and StartSwitchOffDelay, for example (15 + 18)
                // / 2 = 16.5 in the standby2 layout. The icons are drawn at two thirds of their
                // image size and centred by the -w / 2 offset.
                var iconX = (Position(Positions.StartOn) + Position(Positions.StartSwitchOffDelay)) / 2;
                var icon = AppResources.Cloudy;
                var widthIcon = icon.Width * 2f / 3;
                var heightIcon = icon.Height * 2f / 3;
                path.ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                icon, new KeyValuePair<RectangleF, PointF>(
                    new RectangleF(iconX, onLevel, widthIcon, heightIcon), new PointF(-widthIcon / 2, heightIcon + OffsetCloudSun))));

                // The sun shares the cloud's anchor. Its vertical offset is -OffsetCloudSun,
                // against heightIcon + OffsetCloudSun for the cloud, which places the two icons on
                // opposite sides of the on level.
                icon = AppResources.Sunny;
                widthIcon = icon.Width * 2f / 3;
                heightIcon = icon.Height * 2f / 3;
                path.ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                icon, new KeyValuePair<RectangleF, PointF>(
                    new RectangleF(iconX, onLevel, widthIcon, heightIcon), new PointF(-widthIcon / 2, -OffsetCloudSun))));
            }
        }

        /// <summary>
        /// Rebuilds the five header bars drawn at y = MaxPercent. START and ON are always filled.
        /// The standby bars and END are filled only for the phases that apply, so unused headers
        /// stay empty after the Clear.
        /// </summary>
        private void PrepareHeader()
        {
            var panel = host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel;

            var textStart = (string)Resources.IDS_CanvasOff;
            panel[DALIecoCanvasPanel.HeaderStart].PointsWithInformationFormated.Clear();
            panel[DALIecoCanvasPanel.HeaderStart].Points.Clear();

            // When an infinite standby is the resting level, the start segment is drawn at that
            // level, so the START bar takes that standby's name instead of Off.
            if (IsStandBy1Available && IsStandBy1Infinite)
            {
                textStart = Resources.IDS_CanvasStandBy1;
            }
            else if (IsStandBy2Available && IsStandBy2Infinite)
            {
                textStart = Resources.IDS_CanvasStandBy2;
            }

            // START spans Zero to StartFadeToOn, the start plateau of the curve.
            FillHeader(DALIecoCanvasPanel.HeaderStart, "START", textStart, Positions.Zero, Positions.StartFadeToOn);

            panel[DALIecoCanvasPanel.HeaderOn].PointsWithInformationFormated.Clear();
            panel[DALIecoCanvasPanel.HeaderOn].Points.Clear();

            // ON spans StartOn to StartFadeToStandBy1, which includes the switch-off delay
            // segment.
            FillHeader(DALIecoCanvasPanel.HeaderOn, "ON", Resources.IDS_CanvasOn, Positions.StartOn, Positions.StartFadeToStandBy1);

            panel[DALIecoCanvasPanel.HeaderStandBy1].PointsWithInformationFormated.Clear();
            panel[DALIecoCanvasPanel.HeaderStandBy1].Points.Clear();
            panel[DALIecoCanvasPanel.HeaderStandBy1].InformationInverted = true;
            panel[DALIecoCanvasPanel.HeaderStandBy1].Color = System.Drawing.Color.FromArgb(50, 50, 50);
            panel[DALIecoCanvasPanel.HeaderStandBy1].Style = DashStyle.Solid;

            panel[DALIecoCanvasPanel.HeaderStandBy2].PointsWithInformationFormated.Clear();
            panel[DALIecoCanvasPanel.HeaderStandBy2].Points.Clear();
            panel[DALIecoCanvasPanel.HeaderStandBy2].InformationInverted = true;
            panel[DALIecoCanvasPanel.HeaderStandBy2].Color = Color.FromArgb(50, 50, 50);
            panel[DALIecoCanvasPanel.HeaderStandBy2].Style = DashStyle.Solid;

            // Standby1 available
            if (IsStandBy1Available)
            {
                // An infinite standby1 bar runs to End. A zero-time standby1 gets no bar.
                if (IsStandBy1Infinite)
                {
                    // Standby1 has no time
                    FillHeader(DALIecoCanvasPanel.HeaderStandBy1, "STANDBY1", Resources.IDS_CanvasStandBy1, Positions.StartStandBy1, Positions.End);
                }
                else if (!IsStandBy1Time0)
                {
                    // Standby has time
                    if (IsStandBy2Available)
                    {
                        // Standby2 available
                        if (IsStandBy2Time0)
                        {
                            // A zero-time standby2 is skipped, so the standby1 bar stretches over
                            // the unused standby2 slot up to StartFadeToOff, matching PreparePath.
                            FillHeader(HeaderStandBy1, "STANDBY1", Resources.IDS_CanvasStandBy1, Positions.StartStandBy1, Positions.StartFadeToOff);
                        }
                        else
                        {
                            // With a usable standby2, standby1 ends at StartFadeToStandBy2 and the
                            // standby2 bar follows.
                            FillHeader(HeaderStandBy1, "STANDBY1", Resources.IDS_CanvasStandBy1, Positions.StartStandBy1, Positions.StartFadeToStandBy2);
                            if (IsStandBy2Infinite)
                            {
                                FillHeader(HeaderStandBy2, "STANDBY2", Resources.IDS_CanvasStandBy2, Positions.StartStandBy2, Positions.End);
                            }
                            else
                            {
                                // Standby2 has time
                                FillHeader(HeaderStandBy2, "STANDBY2", Resources.IDS_CanvasStandBy2, Positions.StartStandBy2, Positions.StartFadeToOff);
                            }
                        }
                    }
                    else
                    {
                        // Time before off state
                        FillHeader(HeaderStandBy1, "STANDBY1", Resources.IDS_CanvasStandBy1, Positions.StartStandBy1, Positions.StartFadeToOff);
                    }
                }
            }
            else if (IsStandBy2Valid)
            {
                // Standby1 not available, standby2 valid: without time it runs to the end
                FillHeader(HeaderStandBy2, "STANDBY2", Resources.IDS_CanvasStandBy2, Positions.StartStandBy2, IsStandBy2Infinite ? Positions.End : Positions.StartFadeToOff);
            }

            // The END bar is cleared in every case. It is refilled only when neither standby is
            // infinite, because otherwise the last standby bar already runs to End.
            panel[DALIecoCanvasPanel.HeaderEnd].PointsWithInformationFormated.Clear();
            panel[DALIecoCanvasPanel.HeaderEnd].Points.Clear();

            if (!IsStandBy1Infinite && !IsStandBy2Infinite)
            {
                var headerText = string.Empty;
                var offsetStart = Positions.Zero;
                // With a valid standby1, off starts at StartOff. The label names the last standby
                // when that standby has no time, and Off otherwise.
                if (IsStandBy1Valid)
                {
                    if (IsStandBy2Valid)
                    {
                        // Standby2 available
                        offsetStart = Positions.StartOff;
                        headerText = standBy2TimeSpan.HasValue ? Resources.IDS_CanvasOff : Resources.IDS_CanvasStandBy2;
                    }
                    else
                    {
                        offsetStart = Positions.StartOff;
                        headerText = standBy1TimeSpan.HasValue ? Resources.IDS_CanvasOff : Resources.IDS_CanvasStandBy1;
                    }
                }
                else if (!IsStandBy1Available && !IsStandBy2Valid)
                {
                    // Standby1 not available, standby2 not valid
                    offsetStart = Positions.StartStandBy1;
                    // With neither standby shown, off starts right at StartStandBy1, where
                    // PreparePath drops to offLevel.
                    headerText = Resources.IDS_CanvasOff;
                }
                else if (IsStandBy2Valid)
                {
                    // Standby1 hidden or zero-time but standby2 valid: off follows standby2 at
                    // StartOff.
                    offsetStart = Positions.StartOff;
                    headerText = standBy2TimeSpan.HasValue ? Resources.IDS_CanvasOff : Resources.IDS_CanvasStandBy2;
                }
                else
                {
                    // Reached when standby1 is available with a zero time and no valid standby2
                    // follows. Off then starts at StartStandBy1, as in the curve.
                    offsetStart = Positions.StartStandBy1;
                    headerText = Resources.IDS_CanvasOff;
                }

                // Spans from the computed start to End. The bar's label sits at the midpoint.
                FillHeader(HeaderEnd, "END", headerText, offsetStart, Positions.End);
            }
        }

        /// <summary>
        /// Adds one centred text under pointName to a label path, halfway between the start and end
        /// positions and at height y. Dictionary.Add throws if pointName already exists, so callers
        /// clear the path first and use each name once per rebuild.
        /// </summary>
        private void FillValue(string pathName, string pointName, Positions start, Positions end, float value, float y, bool isPercent = false, string text = null)
        {
            // A text passed by the caller is used unchanged, without suffixes. NaN without a text
            // gives an empty label.
            if (string.IsNullOrEmpty(text))
            {
                if (!float.IsNaN(value))
                {
                    if (isPercent)
                    {
                        // isPercent labels format the raw number with PercentConverter, add " %"
                        // and, when regulated, the offset suffix.
                        text = percentToString.Convert(System.Convert.ToDecimal(value), typeof(string), null, CultureInfo.CurrentUICulture) as string + Percent;
                        text = AppendOffset(text, IsLightRegulated);
                    }
                    else
                    {
                        // Other labels round-trip the value through percentToDali.ConvertBack and
                        // daliToString, then add " %" and, when regulated, the regulated suffix.
                        text = daliToString.Convert(percentToDali.ConvertBack(System.Convert.ToDecimal(value), typeof(decimal), null, CultureInfo.CurrentUICulture), typeof(string), null, CultureInfo.CurrentUICulture) as string + Percent;
                        text = AppendRegulated(text, IsLightRegulated);
                    }
                }
                else
                {
                    text = string.Empty;
                }
            }

            var panel = host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel;
            panel[pathName].InformationInverted = true;
            panel[pathName].Color = System.Drawing.Color.FromArgb(50, 50, 50);
            panel[pathName].Style = System.Drawing.Drawing2D.DashStyle.Solid;
            var stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Center;
            // The path diameter is set to HeaderDiameter here as for the header paths.
            panel[pathName].Diameter = HeaderDiameter;
            // Example: ONCH1 in the standby2 layout is placed at x = (15 + 35) / 2 = 25, with no
            // offset.
            panel[pathName].PointsWithInformationFormated.Add(pointName, new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF((Position(end) + Position(start)) / 2, y), new PointF(0, 0)), new KeyValuePair<string, StringFormat>(text, stringFormat)));
        }

        /// <summary>
        /// Adds a header bar: two points at y = MaxPercent spanning start to end, plus a centred
        /// label at their midpoint shifted by -HeaderOffset. Like FillValue it uses Dictionary.Add,
        /// so each header path is cleared before it is filled.
        /// </summary>
        private void FillHeader(string pathName, string pointName, string text, Positions start, Positions end)
        {
            var panel = host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel;
            panel[pathName].InformationInverted = true;
            panel[pathName].Color = System.Drawing.Color.FromArgb(50, 50, 50);
            panel[pathName].Style = DashStyle.Solid;
            var stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Center;
            panel[pathName].Points.Add(new PointF(Position(start), MaxPercent));
            panel[pathName].Points.Add(new PointF(Position(end), MaxPercent));
            panel[pathName].Diameter = HeaderDiameter;
            panel[pathName].PointsWithInformationFormated.Add(pointName, new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF((Position(end) + Position(start)) / 2, MaxPercent), new PointF(0, -HeaderOffset)), new KeyValuePair<string, StringFormat>(text, stringFormat)));
        }

        /// <summary>
        /// The parameters shadow the fields of the same names and carry the plotted heights from
        /// PreparePaths. this.standBy1LevelCh1 and similar names reach the configured values. Label
        /// positions always use the plotted heights, and in regulated mode the texts show the
        /// configured percentages.
        /// </summary>
        private void PrepareLevels(float onLevelCh1, float standBy1LevelCh1, float standBy2LevelCh1, float offLevelCh1, float offLevelValueCh1,
          float onLevelCh2, float standBy1LevelCh2, float standBy2LevelCh2, float offLevelCh2, float offLevelValueCh2)
        {
            var panel = host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel;
            var stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Center;

            panel[DALIecoCanvasPanel.LevelCh1].PointsWithInformationFormated.Clear();
            panel[DALIecoCanvasPanel.LevelCh1].InformationInverted = true;
            panel[DALIecoCanvasPanel.LevelCh1].Color = System.Drawing.Color.FromArgb(50, 50, 50);

            #region Ch1

            // The start label appears only when the resting value reaches MinDisplayLevel. Its
            // text always uses the DALI conversion.
            if (offLevelValueCh1 >= MinDisplayLevel)
            {
                var text = daliToString.Convert(percentToDali.ConvertBack(System.Convert.ToDecimal(offLevelValueCh1), typeof(decimal), null, CultureInfo.CurrentUICulture), typeof(string), null, CultureInfo.CurrentUICulture) as string + Percent;
                // The regulated suffix is added only when an infinite standby is the resting
                // level.
                if (IsStandBy1Infinite || IsStandBy2Infinite)
                {
                    text = AppendRegulated(text, IsLightRegulated);
                }

                // The prepared text is passed in, so FillValue adds no second suffix. The label
                // sits at the plotted resting height.
                FillValue(DALIecoCanvasPanel.LevelCh1, "STARTCH1", Positions.Zero, Positions.StartFadeToOn, offLevelCh1, offLevelCh1, false, text);
            }

            // Regulated, the on label shows only the regulated text. Otherwise it shows the
            // plotted on level in DALI form.
            var texti = IsLightRegulated ? Resources.IDS_CanvasRegulated : daliToString.Convert(percentToDali.ConvertBack(System.Convert.ToDecimal(onLevelCh1), typeof(decimal), null, CultureInfo.CurrentUICulture), typeof(string), null, CultureInfo.CurrentUICulture) as string + Percent;
            FillValue(DALIecoCanvasPanel.LevelCh1, "ONCH1", Positions.StartOn, Positions.StartFadeToStandBy1, onLevelCh1, onLevelCh1, false, texti);
            // The branches match the header bars. Standby labels span the same phases as their
            // header bars, and a zero-time standby1 gets none.
            if (IsStandBy1Available)
            {
                if (IsStandBy1Infinite)
                {
                    // Regulated, the text shows the configured percentage, for example 10, while
                    // the label sits at the plotted height 7. Unregulated, both come from the
                    // plotted value.
                    FillValue(DALIecoCanvasPanel.LevelCh1, "STANDBY1CH1", Positions.StartStandBy1, Positions.End, IsLightRegulated ? this.standBy1LevelCh1 : standBy1LevelCh1, standBy1LevelCh1);
                }
                else if (!IsStandBy1Time0)
                {
                    if (IsStandBy2Available)
                    {
                        if (IsStandBy2Infinite)
                        {
                            FillValue(DALIecoCanvasPanel.LevelCh1, "STANDBY1CH1", Positions.StartStandBy1, Positions.StartFadeToStandBy2, IsLightRegulated ? this.standBy1LevelCh1 : standBy1LevelCh1, standBy1LevelCh1);
                            FillValue(DALIecoCanvasPanel.LevelCh1, "STANDBY2CH1", Positions.StartStandBy2, Positions.End, IsLightRegulated ? this.standBy2LevelCh1 : standBy2LevelCh1, standBy2LevelCh1);
                        }
                        else if (IsStandBy2Time0)
                        {
                            FillValue(DALIecoCanvasPanel.LevelCh1, "STANDBY1CH1", Positions.StartStandBy1, Positions.StartFadeToOff, IsLightRegulated ? this.standBy1LevelCh1 : standBy1LevelCh1, standBy1LevelCh1);
                        }
                        else
                        {
                            FillValue(DALIecoCanvasPanel.LevelCh1, "STANDBY1CH1", Positions.StartStandBy1, Positions.StartFadeToStandBy2, IsLightRegulated ? this.standBy1LevelCh1 : standBy1LevelCh1, standBy1LevelCh1);
                            FillValue(DALIecoCanvasPanel.LevelCh1, "STANDBY2CH1", Positions.StartStandBy2, Positions.StartFadeToOff, IsLightRegulated ? this.standBy2LevelCh1 : standBy2LevelCh1, standBy2LevelCh1);
                        }
                    }
                    else
                    {
                        FillValue(DALIecoCanvasPanel.LevelCh1, "STANDBY1CH1", Positions.StartStandBy1, Positions.StartFadeToOff, IsLightRegulated ? this.standBy1LevelCh1 : standBy1LevelCh1, standBy1LevelCh1);
                    }
                }
            }
            else if (IsStandBy2Available && IsStandBy2Infinite)
            {
                // A hidden standby1 with an infinite standby2 labels only standby2, from
                // StartStandBy2 to End.
                FillValue(DALIecoCanvasPanel.LevelCh1, "STANDBY2CH1", Positions.StartStandBy2, Positions.End, IsLightRegulated ? this.standBy2LevelCh1 : standBy2LevelCh1, standBy2LevelCh1);
            }

            // The end label is added only without an infinite standby, using the same start rule
            // as the END header.
            if (offLevelValueCh1 >= MinDisplayLevel)
            {
                if ((!IsStandBy1Infinite && !IsStandBy2Infinite))
                {
                    var positionStart = Positions.Zero;
                    if (IsStandBy1Valid)
                    {
                        if (IsStandBy2Valid)
                        {
                            // Standby2 available
                            positionStart = Positions.StartOff;
                        }
                        else
                        {
                            positionStart = Positions.StartOff;
                        }
                    }
                    else if (IsStandBy2Valid)
                    {
                        positionStart = Positions.StartOff;
                    }
                    else
                    {
                        positionStart = Positions.StartStandBy1;
                    }

                    // Added directly rather than through FillValue, so the text has no " %" and no
                    // suffix. It is centred between the off start and End at the plotted off
                    // height.
                    panel[DALIecoCanvasPanel.LevelCh1].PointsWithInformationFormated.Add("ENDCH1", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF((Position(positionStart) + Position(Positions.End)) / 2, offLevelCh1), new PointF(0, 0)), new KeyValuePair<string, StringFormat>(daliToString.Convert(percentToDali.ConvertBack(System.Convert.ToDecimal(offLevelValueCh1), typeof(decimal), null, CultureInfo.CurrentUICulture), typeof(string), null, CultureInfo.CurrentUICulture) as string, stringFormat)));
                }
            }

            #endregion

            #region Ch2

            panel[DALIecoCanvasPanel.LevelCh2].PointsWithInformationFormated.Clear();
            panel[DALIecoCanvasPanel.LevelCh2].InformationInverted = true;
            panel[DALIecoCanvasPanel.LevelCh2].Color = System.Drawing.Color.FromArgb(50, 50, 50);
            // CH2 start label. Unregulated, it shows the resting value. Regulated, it appears only
            // with an infinite standby and shows offsetCh2 as a percentage with the offset suffix.
            if (offLevelValueCh2 >= MinDisplayLevel)
            {
                if (!IsLightRegulated)
                {
                    FillValue(DALIecoCanvasPanel.LevelCh2, "STARTCH2", Positions.Zero, Positions.StartFadeToOn, offLevelValueCh2, offLevelCh2);
                }
                else
                {
                    if (IsStandBy1Available && IsStandBy1Infinite)
                    {
                        FillValue(DALIecoCanvasPanel.LevelCh2, "STARTCH2", Positions.Zero, Positions.StartFadeToOn, IsLightRegulated ? offsetCh2 : standBy1LevelCh2, standBy1LevelCh2, IsLightRegulated);
                    }
                    else if (IsStandBy2Available && IsStandBy2Infinite)
                    {
                        FillValue(DALIecoCanvasPanel.LevelCh2, "STARTCH2", Positions.Zero, Positions.StartFadeToOn, IsLightRegulated ? offsetCh2 : standBy2LevelCh2, standBy2LevelCh2, IsLightRegulated);
                    }
                }
            }

            // Regulated, the CH2 on label shows offsetCh2, for example "30 %" plus the offset
            // text, at the plotted CH2 on height. Otherwise it shows the CH2 on level in DALI
            // form.
            FillValue(DALIecoCanvasPanel.LevelCh2, "ONCH2", Positions.StartOn, Positions.StartFadeToStandBy1, IsLightRegulated ? offsetCh2 : onLevelCh2, onLevelCh2, IsLightRegulated);
            // The CH2 standby labels follow the same branches as CH1. When regulated, each one
            // shows offsetCh2 instead of a level.
            if (IsStandBy1Available)
            {
                if (IsStandBy1Infinite)
                {
                    FillValue(DALIecoCanvasPanel.LevelCh2, "STANDBY1CH2", Positions.StartStandBy1, Positions.End, IsLightRegulated ? offsetCh2 : standBy1LevelCh2, standBy1LevelCh2, IsLightRegulated);
                }
                else if (!IsStandBy1Time0)
                {
                    if (IsStandBy2Available)
                    {
                        if (IsStandBy2Time0)
                        {
                            FillValue(DALIecoCanvasPanel.LevelCh2, "STANDBY1CH2", Positions.StartStandBy1, Positions.StartFadeToOff, IsLightRegulated ? offsetCh2 : standBy1LevelCh2, standBy1LevelCh2, IsLightRegulated);
                        }
                        else
                        {
                            FillValue(DALIecoCanvasPanel.LevelCh2, "STANDBY1CH2", Positions.StartStandBy1, Positions.StartFadeToStandBy2, IsLightRegulated ? offsetCh2 : standBy1LevelCh2, standBy1LevelCh2, IsLightRegulated);
                            if (IsStandBy2Infinite)
                            {
                                FillValue(DALIecoCanvasPanel.LevelCh2, "STANDBY2CH2", Positions.StartStandBy2, Positions.End, IsLightRegulated ? offsetCh2 : standBy2LevelCh2, standBy2LevelCh2, IsLightRegulated);
                            }
                            else
                            {
                                FillValue(DALIecoCanvasPanel.LevelCh2, "STANDBY2CH2", Positions.StartStandBy2, Positions.StartFadeToOff, IsLightRegulated ? offsetCh2 : standBy2LevelCh2, standBy2LevelCh2, IsLightRegulated);
                            }
                        }
                    }
                    else
                    {
                        FillValue(DALIecoCanvasPanel.LevelCh2, "STANDBY1CH2", Positions.StartStandBy1, Positions.StartFadeToOff, IsLightRegulated ? offsetCh2 : standBy1LevelCh2, standBy1LevelCh2, IsLightRegulated);
                    }
                }
            }
            else if (IsStandBy2Available && IsStandBy2Infinite)
            {
                FillValue(DALIecoCanvasPanel.LevelCh2, "STANDBY2CH2", Positions.StartStandBy2, Positions.End, IsLightRegulated ? offsetCh2 : standBy2LevelCh2, standBy2LevelCh2, IsLightRegulated);
            }

            // There is no CH2 end label when regulated.
            if (offLevelValueCh2 >= MinDisplayLevel && !IsLightRegulated)
            {
                if ((!IsStandBy1Infinite && !IsStandBy2Infinite))
                {
                    var positionStart = Positions.Zero;
                    if (IsStandBy1Valid)
                    {
                        if (IsStandBy2Valid)
                        {
                            // Standby2 available
                            positionStart = Positions.StartOff;
                        }
                        else
                        {
                            positionStart = Positions.StartOff;
                        }
                    }
                    else if (IsStandBy2Valid)
                    {
                        positionStart = Positions.StartOff;
                    }
                    else
                    {
                        positionStart = Positions.StartStandBy1;
                    }
                    FillValue(DALIecoCanvasPanel.LevelCh2, "ENDCH2", positionStart, Positions.End, offLevelValueCh2, offLevelCh2, IsLightRegulated);
                }
            }
            #endregion

            // The label paths take ZOrder 3 and 4. The channel with the lower on level gets 4, and
            // when regulated CH1 gets 4.
            if (IsLightRegulated)
            {
                panel[DALIecoCanvasPanel.LevelCh1].ZOrder = 4;
                panel[DALIecoCanvasPanel.LevelCh2].ZOrder = 3;
            }
            else
            {
                if (onLevelCh1 > onLevelCh2)
                {
                    panel[DALIecoCanvasPanel.LevelCh1].ZOrder = 3;
                    panel[DALIecoCanvasPanel.LevelCh2].ZOrder = 4;
                }
                else
                {
                    panel[DALIecoCanvasPanel.LevelCh1].ZOrder = 4;
                    panel[DALIecoCanvasPanel.LevelCh2].ZOrder = 3;
                }
            }
        }

        /// <summary>
        /// Rebuilds the X-axis icons and time texts below the plot. The first icon marks the
        /// switch-on. Further icons and texts depend on motion detection and mode, and clocks with
        /// their times mark the finite standby phases.
        /// </summary>
        private void PrepareXLegend()
        {
            var panel = host.Child as Syrovio.Dalieco.Canvas.DALIecoCanvasPanel;

            Icon icon;
            // Large icons have a fixed height of two thirds of CoordinateOffset (26.67 for 40).
            // yCoordinate is half the leftover band height, (40 - 26.67) / 2 = 6.67.
            var xcoordinate = Position(Positions.StartFadeToOn);
            var largeIconSide = panel.CoordinateOffset * 2 / 3;
            var yCoordinate = (panel.CoordinateOffset - largeIconSide) / 2;
            var fixedSide = largeIconSide;
            var scaledSide = 0f;

            panel[DALIecoCanvasPanel.XLegendName].ListOfIconsAtPointsWithOffset.Clear();
            panel[DALIecoCanvasPanel.XLegendName].PointsWithInformationFormated.Clear();

            // AutoOn for automatic motion detection, ManualOn for every other mode value.
            icon = IsMotionDetectionAuto ? AppResources.AutoOn : AppResources.ManualOn;
            fixedSide = largeIconSide;
            // The width keeps the image aspect ratio: W * fixedSide / H. A 32 by 32 icon gives
            // 26.67 wide, centred on the x coordinate by -scaledSide / 2.
            scaledSide = (icon.Width / (icon.Height / fixedSide));
            panel[DALIecoCanvasPanel.XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                icon, new KeyValuePair<RectangleF, PointF>(
                    new RectangleF(xcoordinate, 0, scaledSide, fixedSide), new PointF(-scaledSide / 2, -yCoordinate))));

            // Without motion detection, Developer mode adds nothing more. Architectural,
            // Educational and Industrial mode add a ManualOn icon at StartFadeToStandBy1. Hotel
            // and unlisted modes show the switch-off delay with a clock.
            if (IsMotionDetectionOff)
            {
                icon = AppResources.ManualOn;
                switch (mode)
                {
                    case DaliEcoConfigurationV1.Modes.DeveloperMode:
                        break;

                    case DaliEcoConfigurationV1.Modes.ArchitecturalMode:
                    case DaliEcoConfigurationV1.Modes.EducationalMode:
                    case DaliEcoConfigurationV1.Modes.IndustrialMode:
                        //left letter alignment, after clock symbol
                        xcoordinate = Position(Positions.StartFadeToStandBy1);

                        // The height stays the large fixedSide, so this second icon matches the
                        // first in size.
                        scaledSide = (icon.Width / (icon.Height / fixedSide));
                        yCoordinate = (panel.CoordinateOffset - fixedSide) / 2;
                        panel[DALIecoCanvasPanel.XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                            icon, new KeyValuePair<RectangleF, PointF>(
                                new RectangleF(xcoordinate, 0, scaledSide, fixedSide), new PointF(-scaledSide / 2, -yCoordinate))));
                        break;

                    case DaliEcoConfigurationV1.Modes.HotelMode:
                    default:
                        // The clock is a third of CoordinateOffset high and starts at StartOn with
                        // no horizontal centring offset. The ONTIME text follows it, left-aligned
                        // at scaledSide + OffsetTimeToClock.
                        xcoordinate = Position(Positions.StartOn);

                        //left letter alignment, after clock symbol
                        icon = AppResources.Clock;
                        fixedSide = panel.CoordinateOffset / 3;
                        scaledSide = (icon.Width / (icon.Height / fixedSide));
                        yCoordinate = (panel.CoordinateOffset - fixedSide) / 2;

                        panel[DALIecoCanvasPanel.XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                            icon, new KeyValuePair<RectangleF, PointF>(
                                new RectangleF(xcoordinate, 0, scaledSide, fixedSide), new PointF(0, -yCoordinate))));

                        var stringFormat = new StringFormat();
                        stringFormat.LineAlignment = StringAlignment.Center;
                        stringFormat.Alignment = StringAlignment.Near;

                        // An infinite switch-off delay (null) prints an empty string here.
                        panel[DALIecoCanvasPanel.XLegendName].PointsWithInformationFormated.Add("ONTIME", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(xcoordinate, 0), new PointF(scaledSide + OffsetTimeToClock, panel.CoordinateOffset / 2)), new KeyValuePair<string, StringFormat>(this.switchOffDelayTimeSpan.ToString(), stringFormat)));
                        break;
                }
            }
            else
            {
                //left letter alignment, after clock symbol
                xcoordinate = Position(Positions.StartSwitchOffDelay);
                // Keeps the width of the on icon before scaledSide is reused. It shifts the clock
                // and its time text to the right of that icon.
                var startIconWidth = scaledSide;
                // AutoOff marks StartSwitchOffDelay at the same large size as the first icon.
                icon = AppResources.AutoOff;
                fixedSide = panel.CoordinateOffset * 2 / 3;
                scaledSide = (icon.Width / (icon.Height / fixedSide));
                yCoordinate = (panel.CoordinateOffset - fixedSide) / 2;

                panel[DALIecoCanvasPanel.XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                    icon, new KeyValuePair<RectangleF, PointF>(
                        new RectangleF(xcoordinate, 0, scaledSide, fixedSide), new PointF(-scaledSide / 2, -yCoordinate))));

                icon = AppResources.Clock;

                fixedSide = panel.CoordinateOffset / 3;
                // In this block scaledSide is the clock's height for a width of one third of
                // CoordinateOffset, the reverse of the other clock blocks.
                scaledSide = (icon.Height / (icon.Width / fixedSide));
                yCoordinate = (panel.CoordinateOffset - scaledSide) / 2;
                panel[DALIecoCanvasPanel.XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                    icon, new KeyValuePair<RectangleF, PointF>(
                        new RectangleF(xcoordinate, 0, fixedSide, scaledSide), new PointF(-fixedSide / 2 + startIconWidth, -yCoordinate))));

                var stringFormat = new StringFormat();
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Alignment = StringAlignment.Near;

                panel[DALIecoCanvasPanel.XLegendName].PointsWithInformationFormated.Add("ONTIME", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(xcoordinate, 0), new PointF(startIconWidth + fixedSide / 2 + OffsetTimeToClock, panel.CoordinateOffset / 2)), new KeyValuePair<string, StringFormat>(this.switchOffDelayTimeSpan.ToString(), stringFormat)));
            }

            // A clock and time appear only for standby1 that is available, finite and non-zero.
            // The standby2 clock is nested and needs the same for standby2.
            if (IsStandBy1Available && !IsStandBy1Infinite && !IsStandBy1Time0)
            {
                xcoordinate = Position(Positions.StartStandBy1);
                icon = AppResources.Clock;
                fixedSide = panel.CoordinateOffset / 3;
                scaledSide = (icon.Width / (icon.Height / fixedSide));
                yCoordinate = (panel.CoordinateOffset - fixedSide) / 2;
                panel[DALIecoCanvasPanel.XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                    icon, new KeyValuePair<RectangleF, PointF>(
                        new RectangleF(xcoordinate, 0, scaledSide, fixedSide), new PointF(0, -yCoordinate))));

                var stringFormat = new StringFormat();
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Alignment = StringAlignment.Near;

                panel[DALIecoCanvasPanel.XLegendName].PointsWithInformationFormated.Add("STANDBY1TIME", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(xcoordinate, 0), new PointF(scaledSide + OffsetTimeToClock, panel.CoordinateOffset / 2)), new KeyValuePair<string, StringFormat>(this.standBy1TimeSpan.ToString(), stringFormat)));

                //Draw second only if first one is available
                if (IsStandBy2Available && !IsStandBy2Infinite && !IsStandBy2Time0)
                {
                    // The standby2 clock is placed at StartStandBy2 with the same sizing as the
                    // standby1 clock.
                    xcoordinate = Position(Positions.StartStandBy2);
                    icon = AppResources.Clock;
                    fixedSide = panel.CoordinateOffset / 3;
                    scaledSide = (icon.Width / (icon.Height / fixedSide));
                    yCoordinate = (panel.CoordinateOffset - fixedSide) / 2;
                    panel[DALIecoCanvasPanel.XLegendName].ListOfIconsAtPointsWithOffset.Add(new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(
                        icon, new KeyValuePair<RectangleF, PointF>(
                            new RectangleF(xcoordinate, 0, scaledSide, fixedSide), new PointF(0, -yCoordinate))));

                    // This reuses the StringFormat created for STANDBY1TIME, so both entries share
                    // one instance with the same settings.
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.Alignment = StringAlignment.Near;

                    panel[DALIecoCanvasPanel.XLegendName].PointsWithInformationFormated.Add("STANDBY2TIME", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(new PointF(xcoordinate, 0), new PointF(scaledSide + OffsetTimeToClock, panel.CoordinateOffset / 2)), new KeyValuePair<string, StringFormat>(this.standBy2TimeSpan.ToString(), stringFormat)));
                }
            }
        }

        /// <summary>
        /// Maps a phase to x by adding fixed steps recursively from Zero = 0. With both standbys
        /// available: 0, 10, 15, 18, 35, 40, 60, 65, 85, 90, 100. Otherwise: 0, 13, 20, 24, 48, 55,
        /// 55, 55, 83, 88, 100. End is 100 in both layouts.
        /// </summary>
        private float Position(Positions pos)
        {
            var hasStandBy2 = false;
            // The wide layout needs both standbys available. Standby2 alone uses the narrow
            // layout, where StartFadeToStandBy2 and StartStandBy2 both equal StartStandBy1 (55).
            hasStandBy2 = IsStandBy1Available && IsStandBy2Available;
            if (hasStandBy2)
            {
                switch (pos)
                {
                    case Positions.Zero:
                        return 0;

                    case Positions.StartFadeToOn:
                        return Position(pos - 1) + 10f;

                    case Positions.StartOn:
                        return Position(pos - 1) + 5f;

                    case Positions.StartSwitchOffDelay:
                        return Position(pos - 1) + 3f;

                    case Positions.StartFadeToStandBy1:
                        return Position(pos - 1) + 17f;

                    case Positions.StartStandBy1:
                        return Position(pos - 1) + 5f;

                    case Positions.StartFadeToStandBy2:
                        return Position(pos - 1) + 20f;

                    case Positions.StartStandBy2:
                        return Position(pos - 1) + 5f;

                    case Positions.StartFadeToOff:
                        return Position(pos - 1) + 20f;

                    case Positions.StartOff:
                        return Position(pos - 1) + 5f;

                    case Positions.End:
                        return Position(pos - 1) + 10f;
                }
            }
            else
            {
                switch (pos)
                {
                    case Positions.Zero:
                        return 0;

                    case Positions.StartFadeToOn:
                        return Position(pos - 1) + 13f;

                    case Positions.StartOn:
                        return Position(pos - 1) + 7f;

                    case Positions.StartSwitchOffDelay:
                        return Position(pos - 1) + 4f;

                    case Positions.StartFadeToStandBy1:
                        return Position(pos - 1) + 24f;

                    case Positions.StartStandBy1:
                        return Position(pos - 1) + 7f;

                    // A zero step collapses the unused standby2 slot, so bars and labels that end
                    // there end at StartStandBy1.
                    case Positions.StartFadeToStandBy2:
                        return Position(pos - 1);

                    case Positions.StartStandBy2:
                        return Position(pos - 1);

                    case Positions.StartFadeToOff:
                        return Position(pos - 1) + 28f;

                    case Positions.StartOff:
                        return Position(pos - 1) + 5f;

                    case Positions.End:
                        return Position(pos - 1) + 12f;
                }
            }
            // Reached only for values outside the declared members, since each member returns
            // above.
            throw new IndexOutOfRangeException(pos.ToString());
        }

        /// <summary>
        /// Decodes a byte time. Codes below 0x3C are seconds, codes 0x3C to 0xB3 are minutes
        /// counted from 1, and 0xB4 and above mean infinite (null).
        /// </summary>
        private TimeSpan? ConvertToTimeSpan(byte time)
        {
            var timeSpan = new TimeSpan();
            if (time >= 0xB4)
            {
                // Infinite time
                return null;
            }
            else
            {
                // Examples: 30 gives 30 s, 60 gives 1 min, 62 gives 3 min and 179 gives 120 min.
                // Duration makes the span non-negative.
                if (time < 0x3C)
                {
                    // Seconds
                    timeSpan = new TimeSpan(0, 0, time).Duration();
                }
                else
                {
                    // At least one minute
                    timeSpan = new TimeSpan(0, (time - 0x3B), 0).Duration();
                }

                // return result
                return timeSpan;
            }
        }

        #endregion Privates

        #endregion Methods
    }
}
