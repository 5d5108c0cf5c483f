/*
 * Prize kinds, with NONE as the zero default value.
 */
namespace Mafia.App.Ui.Prizes
{
    public enum PrizeType
    {
        NONE,
        
        DIAMONDS,
        BONUS,
        PREM,
        PACK,
        BONUS_SET
    }
}
