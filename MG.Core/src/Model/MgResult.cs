/*
 * Outcome of a send: a success flag and an explaining or error message.
 */
namespace MG.Core.Model
{
    public class MgResult
    {
        public bool IsSuccess { get; set; }
        public string Msg { get; set; }
    }
}
