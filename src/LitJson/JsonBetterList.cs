/*
 * Wraps the base list so JSON code can append through LegalAdd and read its size as Count.
 */
namespace LitJson
{
    public class JsonBetterList<T> : BetterList<T>
    {
        public JsonBetterList() { }

        public void LegalAdd(T t)
        {
            Add(t);
        }

        public int Count
        {
            get
            {
                return this.size;
            }
        }
    }
}
