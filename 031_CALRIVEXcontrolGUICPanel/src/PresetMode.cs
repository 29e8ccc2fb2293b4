/*
 * Names four preset actions, stored as short values.
 */
namespace CALRIVEX.control.GUI.CPanel
{
    enum PresetMode
         : short
    {
        CAMERA_PRESET_NUMBER = 0,
        /// <summary>
        /// Implicitly 1, so PRESET_HOME becomes 3.
        /// </summary>
        SELECT_NEXT,
        SELECT_PREVIOUS,
        PRESET_HOME
    }
}
