/*
 * Async CRUD over TranslateGuide records: fetch them all, or add, edit or delete one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface ITranslateInstruction
    {
        Task<List<TranslateGuide>> GetAllTranslateInstruction();

        /// <summary>
        /// Each write takes the whole TranslateGuide entity and returns a bare Task with no result.
        /// </summary>
        Task AddTranslateInstruction(TranslateGuide TranslateGuide);
        Task EditTranslateInstruction(TranslateGuide TranslateGuide);
        Task DeleteTranslateInstruction(TranslateGuide TranslateGuide);
    }
}
