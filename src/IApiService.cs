/*
 * Declares one asynchronous service call whose result is a true or false value.
 */
using System.Threading.Tasks;

namespace minotec
{
    public interface IApiService
    {
        Task<bool> ValidateApiConnection();
    }
}
