/*
 * Platform service that starts Twitter or VK sign-in. It reports the resulting account through an
 * event, not a return value.
 */
using System;
using RALLENIX.DTO.Mongo;

namespace MemeCreator.Models
{
    public interface ISocialNetworkService
    {
        void AuthTw();

        void AuthVK();

        event EventHandler<Account> AccountCreated;  
    }
}
