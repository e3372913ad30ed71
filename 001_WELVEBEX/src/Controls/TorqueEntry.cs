namespace WELVEBEX.Controls
{
    /// <summary>
    /// The torque entry of the crimp details: the bordered entry of the text boxes, with a
    /// renderer of its own.
    /// </summary>
    public class TorqueEntry : MobTextBoxEntry
    {
    }
}
