/*
 * Parses one raw line of the form id[split]text into an id and a text, and ToString joins them
 * back with the same delimiter. For example, "greet[split]Hello" gives id "greet" and text
 * "Hello".
 */
using System.ComponentModel;

namespace qGeneric.Localization
{
    public class StringLine : INotifyPropertyChanged
    {
        private string raw { get; }
        public static string[] splitDelimter = { "[split]" };

        public StringLine(string _raw)
        {
            this.raw = _raw;
            // Because empty parts are dropped, "[split]Hello" yields id "Hello" and no text. A
            // missing second part or a null raw throws inside the try, and the catch leaves the
            // unset fields null.
            try
            {
                _id = this.raw.Split(splitDelimter, System.StringSplitOptions.RemoveEmptyEntries)[0];
                _text = this.raw.Split(splitDelimter, System.StringSplitOptions.RemoveEmptyEntries)[1];
            }
            catch
            {
            }
        }

        #region "NotifyProperties"

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion "NotifyProperties"

        #region "id"

        private string _id;

        public string id
        {
            get { return this._id; }
            set { }
        }

        #endregion "id"

        #region "text"

        private string _text;

        public string text
        {
            get { return this._text; }
            set
            {
                this._text = value;
            }
        }

        #endregion "text"

        public override string ToString()
        {
            // Joins with the first delimiter, so an edited text keeps the same id[split]text
            // layout.
            return _id + splitDelimter[0] + _text;
        }
    }
}
