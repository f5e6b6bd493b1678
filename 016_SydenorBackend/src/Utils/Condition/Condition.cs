namespace Sydenor.Backend.Utils.Condition
{
    /// <summary>
    /// One rule an input value must meet, with the message shown when it does not.
    /// </summary>
    public abstract class Condition
    {
        public abstract bool Validate(string value);

        public abstract string GetErrorMessage();
    }
}
