/*
 * Holds one SVG path command letter together with its numeric arguments.
 */
namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public class SVGCommand
    {
        const string _validCommands = "MZLHVCSQTAmzlhvcsqta";
        char _command;
        float[] _arguments;
        public SVGCommand(string command)
        {
        }
        private SVGCommand()
        {
        }
        public char Command { set => _command = value; }
        /// <summary>
        /// In SVG path data, a lowercase command letter marks coordinates relative to the current
        /// point, so this reads the letter's case.
        /// </summary>
        public bool IsRelative => char.IsLower(_command);
        public int Length => _arguments.Length;
        float[] Arguments { set => _arguments = value; }
        public float this[int index] { set => _arguments[index] = value; }
        public void MakeRelative()
        {
        }
    }
}
