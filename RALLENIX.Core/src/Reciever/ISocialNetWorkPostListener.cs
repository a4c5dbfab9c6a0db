/*
 * Declares a generic Update receiving a value of any type plus a Type object.
 */
using System;


namespace RALLENIX.Core.Reciever
{
    public interface ISocialNetWorkPostListener
    {
        void Update<T>(T workResult, Type type);
    }
}
