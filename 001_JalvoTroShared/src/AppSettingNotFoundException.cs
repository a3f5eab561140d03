/*
 * Exception whose message is the key given to its constructor.
 */
using System;

namespace JalvoTro.Shared
{
    public class AppSettingNotFoundException : Exception
    {
        public AppSettingNotFoundException(string key) : base(key)
        {
        }
    }



}
