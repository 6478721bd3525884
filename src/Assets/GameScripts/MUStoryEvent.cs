/*
 * Carries the background image path passed between the story event scenes at setup.
 */
namespace MUStoryEvent
{
    public class SetupData
    {
        private string _bgPath;

        public SetupData(string bgPath)
        {
            _bgPath =  bgPath;
        }

        public string bgPath { get { return _bgPath; } }
    }
}
