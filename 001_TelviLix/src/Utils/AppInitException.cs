/*
 * Exception type with only a parameterless constructor, so it carries no message.
 */
using System;

namespace TelviLix.Utils
{
    public class AppInitException : Exception
    {
        public AppInitException()
        {
        }
    }
}
