namespace Syrovio.Dalieco.Backend.Model
{
    /// <summary>
    /// Configuration of a DALIeco controller, version 1.
    /// </summary>
    public class DaliEcoConfigurationV1
    {
        /// <summary>
        /// The base modes of the controller.
        /// </summary>
        public enum Modes
        {
            NotConfigured,
            DaliEco_Standard,
            DaliEco_OfficeNoTwilight,
            DaliEco_EmergencyNoTwilight,
            DaliEco_OfficeAndMD_SyrovioPreDefined,
            DaliEco_OfficeAndMD_DeadTimeSet,
            DaliEco_OfficeAndMD_DeadTimeFactoryDefault,
        }
    }
}
