namespace Syrovio.Dalieco.Backend.Model.DaliecoModeDependentV1
{
    /// <summary>
    /// How light regulation or motion detection works: off, automatic or semi-automatic.
    /// </summary>
    public enum AutomationModes
    {
        OFF,
        AUTO,
        SEMI,
    }
}
