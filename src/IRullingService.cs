/*
 * Async access to QARulling records, as lists looked up by name or by card id, or singly by ruling
 * id, plus a word replacement.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface IRullingService
    {
        Task<List<QARulling>> GetRullings(string name);
        Task<List<QARulling>> GetRullings(int cardId);
        Task<QARulling> GetSingleRullings(int rullingId);
        Task ReplaceSingleWord(ReplaceWordModel replaceWord);
    }
}
