/*
 * Holds an integer Id with its Text, both set by the constructor and changeable afterwards.
 */
namespace BrilaRix.Runtime
{
    public class Record
    {
        public int Id { get; set; }
        public string Text { get; set; }

        public Record(int id, string text)
        {
            Id = id;
            Text = text;
        }
    }
}
