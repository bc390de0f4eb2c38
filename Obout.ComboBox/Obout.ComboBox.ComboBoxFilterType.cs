/*
 * Three filter choices: None, Contains and StartsWith, numbered 0, 1 and 2.
 */
namespace Obout.ComboBox
{
    public enum ComboBoxFilterType
    {
        None,
        Contains,
        StartsWith
    }
}
