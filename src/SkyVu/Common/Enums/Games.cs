/*
 * Games the service knows; GameManager.Game travels as GameId, here 1.
 */
namespace SkyVu.Common.Enums
{
    public enum Games
    {
        BattleBearsUltimate = 1
    }
}
