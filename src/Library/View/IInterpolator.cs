/*
 * One-method contract mapping a float input to a float output.
 */
namespace Mafia.Library.View
{
    public interface IInterpolator
    {
        float Apply(float a);
    }
}
