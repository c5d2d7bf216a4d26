/*
 * Wraps the SystemCheckDLL authorization checks. The constructor creates the SystemCheck instance,
 * and both public checks go through Check, which picks the Authorize overload by memorySize and
 * turns any exception from Authorize into a failing authStruct. Failures to construct, and
 * simulator-check failures outside Check, are logged and rethrown as SMKException in group 7, with
 * codes 1 and 2.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Constants;
using SystemCheckDLL;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.IO;
using UnityEngine;

public class InitialChecker
{
    IConfiguration configuration;
    SystemCheck systemCheck = null;
    protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
    private readonly string logTag = typeof(InitialChecker).ToString();

    /// <summary>
    /// Throws SMKException(7, 1) if SystemCheck cannot be created, so no instance exists without a
    /// checker.
    /// </summary>
    public InitialChecker(IConfiguration configuration)
    {
        this.configuration = configuration;
        try
        {
            systemCheck = new SystemCheck();
        }
        catch (Exception e)
        {
            string msg = "InitialChecker: systemCheck creation failed.";
            logger.LogException(new SMKException(7, 1, msg + "\n" + e.ToString()));
            logger.LogError(logTag, msg);
            throw new SMKException(7, 1, msg + "\n" + e.ToString());
        }
    }

    /// <summary>
    /// Uses the fixed model 10 instead of the configured product id; there is no try here because
    /// Check already catches Authorize errors.
    /// </summary>
    public authStruct CheckLauncherInstallation(int memorySize = -1)
    {
        return Check(10, memorySize);
    }

    public authStruct CheckSimulatorInstallation(int memorySize = -1)
    {          
    	try
        {
            // ProductModel.ProductId is read outside Check, so exceptions from reading it reach
            // the catch below.
            return Check(this.configuration.ProductModel.ProductId, memorySize);
        }
        catch(Exception e)
        {
            string msg = "InitialChecker: systemCheck check installation failed.";
            logger.LogException(new SMKException(7, 2, msg + "\n" + e.ToString()));
            logger.LogError(logTag, msg);
            throw new SMKException(7, 2, msg + "\n" + e.ToString());
        }
    }

    private authStruct Check(int model, int memorySize = -1)
    {
        authStruct result = new authStruct();
        result.result = 0;
        result.message = "OK";
        try
        {
            // -1 means no memory size: for example, Check(10) calls Authorize(10), while Check(10,
            // 512) calls Authorize(10, 512).
            if (memorySize == -1)
            {
                logger.Log(logTag, "InitialChecker.Check(model:" + model + ", memorySize:" + memorySize + ")>> Calling SystemCheck.Authorize(model:" + model + ")");
                result = systemCheck.Authorize(model);
            }
            else
            {
                logger.Log(logTag, "InitialChecker.Check(model:" + model + ", memorySize:" + memorySize + ")>> Calling SystemCheck.Authorize(model:" + model + ", memorySize:" + memorySize + ")");
                result = systemCheck.Authorize(model, memorySize);
            }
        }
        catch (Exception e)
        {
            // Failure is reported as result 1, with the exception text, its message and its stack
            // trace in the message.
            result.result = 1;
            result.message = "SystemCheck Exception (" + e.ToString() + "):" + e.Message + "(" + e.StackTrace + ")";
        }
        return result;
    }
}
