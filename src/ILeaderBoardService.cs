/*
 * Lists leaderboards either by an amount, which defaults to 0, or by gameplay.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface ILeaderBoardService
{
    Task<List<LeaderBoard>?> GetLeaderBoards(int amount = 0);
    Task<List<LeaderBoard>?> GetLeaderBoards(string gameplay);
}
