using System.Collections.Generic;

namespace Draridex.Commons.Forms.Feedback
{
    /// <summary>
    /// The categories the feedback form offers, in the order added, each with the choices it lets
    /// the user pick from (none for some).
    /// </summary>
    public sealed class FeedbackDescription
    {
        private readonly List<string> names = new List<string>();
        private readonly List<string[]> choices = new List<string[]>();

        public void AddCategory(string name, string[] choices)
        {
            this.names.Add(name);
            this.choices.Add(choices);
        }

        internal string[] GetCategoryNames()
        {
            return names.ToArray();
        }

        internal string[] GetChoices(int index)
        {
            return choices[index];
        }
    }
}
