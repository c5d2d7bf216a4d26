// Stand-in for the maker's installation check library (SystemCheckDLL.SystemCheck). It checks what can be checked here: that
// the machine has the memory asked for (in GB). It holds no licence: licensing is the licence server's (Cerberus) job.
using System;

namespace SystemCheckDLL
{
    public struct authStruct
    {
        public int result;
        public string message;
    }

    public class SystemCheck
    {
        public authStruct Authorize(int model) => Authorize(model, -1);

        public authStruct Authorize(int model, int memorySize)
        {
            if (memorySize > 0)
            {
                double totalGb = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024.0 * 1024.0 * 1024.0);
                if (totalGb + 0.5 < memorySize)
                    return new authStruct { result = 2, message = $"Not enough memory for model {model}: {totalGb:0.0} GB, {memorySize} GB needed." };
            }
            return new authStruct { result = 0, message = "OK" };
        }
    }
}
