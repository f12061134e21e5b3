using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace Meldanix.Diagnostics.NTService.Controllers
{
    public class ForwarderHub : Hub
    {
        /// <summary>
        /// Relays a message to all clients
        /// </summary>
        /// <param name="jsonEncodedMessage"></param>
        /// <returns></returns>
        public async Task ForwardMessage(string jsonEncodedMessage)
        {
            await Clients.All.SendAsync(Constants.RECEIVE_MESSAGE, jsonEncodedMessage);
        }
    }
}
