// Stand-in for Mono.Android's Java.Lang.String and ICharSequence: text handed to Android as a character sequence.
namespace Java.Lang
{
    public interface ICharSequence
    {
        int Length();

        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? "";
        }

        public int Length()
        {
            return value.Length;
        }

        public override string ToString()
        {
            return value;
        }
    }
}
