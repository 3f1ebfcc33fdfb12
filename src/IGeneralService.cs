/*
 * Sends a contact form, an error message, or a card or Rush card report.
 */
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public interface IGeneralService
{
    Task SendMessageInContactPage(ContactForm contact);
    Task SendErrorMessageMessage(string message);
    Task SendCardReport(int cardId);
    Task SendRushCardReport(int cardId);
}
