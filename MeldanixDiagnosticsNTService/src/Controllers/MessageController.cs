/*
 * Accepts a raw POST at the site root and passes its body text to the shared message forwarder,
 * which relays it to SignalR clients and to logging.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace Meldanix.Diagnostics.NTService.Controllers
{
    [Route("/")]
    [ApiController]
    public class MessageController : ControllerBase
    {
        private readonly IMessageForwarder _forwarder;

        public MessageController(IMessageForwarder forwarder)
        {
            _forwarder = forwarder;
        }

        [HttpPost]
        public async Task Post()
        {

            string message = null;
            // The body is read as UTF-8 text. An empty body gives an empty string, and
            // MessageForwarder ignores empty strings.
            using (StreamReader reader = new StreamReader(Request.Body, Encoding.UTF8))
            {
                message = await reader.ReadToEndAsync();
            }

            await _forwarder.ForwardMessage(message);
        }
    }
}
