/*
 * Async deck export: two methods, each returning a byte array for a deck id.
 */
using System.Threading.Tasks;

namespace InterfaceService.Services
{
    public interface IPDFService
    {
        Task<byte[]> GetPDFByDeckId(int deckId);
        Task<byte[]> GetPDF2SideByDeckId(int deckId);
    }
}
