/*
 * Supplies an Android trace listener whose Write and WriteLine overrides each take a trace message
 * and check whether it begins with the "[0:]" prefix.
 */
using System.Diagnostics;

namespace minotec.Platforms.Android
{
    public class CustomTraceListener : TraceListener
    {
        public override void Write(string? message)
        {
            if (message.StartsWith("[0:]"))
            {
                
            }
        }

        public override void WriteLine(string? message)
        {
            if (message.StartsWith("[0:]"))
            {
                                
            }          
        }
    }
}
