/*
 * Both Next overloads return 0 whatever count is passed, and the constructor ignores its
 * arguments.
 */
namespace ConfigStore
{
    internal class StepCounter
    {
        internal StepCounter(int start, int step, string name)
        {
        }
        internal int Next()
        {
            return Next(1);
        }
        internal int Next(int count)
        {
            int value = 0;

            return value;
        }
    }
}
