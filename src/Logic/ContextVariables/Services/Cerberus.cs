using SMKCerberusSRA.Net;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Log;
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
namespace TellaDor.Services
{
    /// <summary>
    /// Provides a wrapper of Cerberus.
    /// It allows calling simplesly to the functionality. 
    /// </summary>
    public class Cerberus : ICerberus
    {
        private const int timeOut = 3;
        private IConfiguration configuration;
        private Dictionary<string, string> CheckSimParameters;
        private Dictionary<string, string> SerialNumberParameters;
        private Dictionary<string, string> HWIDParameters;
        private SMKCerberusSRA.Net.Cerberus _cerberin;
        private SMKCerberusSRA.Net.Cerberus Cerberin
        {
            get
            {
                if (_cerberin == null)
                {
                    try
                    {
                        _cerberin = new SMKCerberusSRA.Net.Cerberus();
                    }
                    catch (System.Exception e)
                    {
                        string message = "Cerberus: SMKCerberusSRA.Net.Cerberus creation failed.";
                        logger.LogException(new SMKException((int)ErrorDomain.CERBERUS,(int)ErrorCode.CERBERUS_FAILED_TO_CREATE_CERBERUS,message +"\n"+ e.ToString()));
                        logger.LogError(logTag,message);
                        throw new SMKException((int)ErrorDomain.CERBERUS,(int)ErrorCode.CERBERUS_FAILED_TO_CREATE_CERBERUS, message+"\n"+ e.ToString());
                    }
                }
                return _cerberin;
            }
        }

        //default values used for CheckSim Request
        private bool saveLog = false;
        private readonly int[] okErrorCodes = new int[] { 0, 1 };

        private IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(Cerberus).ToString();

        public Cerberus(IConfiguration configuration)
        {
            this.configuration = configuration;
            CheckSimParameters = new Dictionary<string, string>();
            SerialNumberParameters = new Dictionary<string, string>();
            HWIDParameters = new Dictionary<string, string>();
        }

        /// <summary>
        /// (WS)Gets the CHECK_SIM through Cerberus.checkSim
        /// </summary>
        /// <param name="request">XML request String</param>
        /// <see cref="WriteCheckSimRequest"/>
        /// <returns>XML string with the CHECK_SIM out parameters</returns>
        public string CheckSim(string request)
        {
            if (configuration.GetStrValue("Configuration_EnableWebservices") == "0")
                return "<CHECK_SIM_RESPONSE><ACTIVE>true</ACTIVE><DOWNLOAD>true</DOWNLOAD><UPDATE>true</UPDATE><CLOSE>0</CLOSE><AUTHENTICATION_TYPE>0</AUTHENTICATION_TYPE><SVN_SIM_URL>svn://svn.example/ObrirexProductionCloneIntregation/branches/20140709_Preproduction_4_5_32bits</SVN_SIM_URL><SVN_SIM_REVISION>-1</SVN_SIM_REVISION><SVN_SIM_USERNAME>svnuser</SVN_SIM_USERNAME><SVN_SIM_PASSWORD>SVN_PASSWORD_PLACEHOLDER</SVN_SIM_PASSWORD><SVN_EXT_URL>false</SVN_EXT_URL><SVN_EXT_REVISION>150</SVN_EXT_REVISION><SVN_EXT_USERNAME>###(5 characters)###</SVN_EXT_USERNAME><SVN_EXT_PASSWORD>###(5 characters)###</SVN_EXT_PASSWORD><SIM_INFO><SERIAL_NUMBER>Unity_Editor_SN</SERIAL_NUMBER><HWID>PDNTF00WD6DIK8</HWID><SIM_IP>192_168_1_122</SIM_IP><TEST_MODE></TEST_MODE></SIM_INFO><BATCH>del \"C:\\Simulators\\SimescarCorePreproduction\\Launcher_Data\\SVN.log\"</BATCH><INTERNAL_VERSION>2</INTERNAL_VERSION><RETURN_CODE>0</RETURN_CODE><RETURN_MESSAGE>Transacción OK</RETURN_MESSAGE><SW_TYPES><SW_TYPE_ID>0</SW_TYPE_ID><SW_TYPE_ID>1</SW_TYPE_ID><SW_TYPE_ID>2</SW_TYPE_ID><SW_TYPE_ID>3</SW_TYPE_ID><SW_TYPE_ID>4</SW_TYPE_ID><SW_TYPE_ID>5</SW_TYPE_ID><SW_TYPE_ID>6</SW_TYPE_ID><SW_TYPE_ID>7</SW_TYPE_ID><SW_TYPE_ID>8</SW_TYPE_ID><SW_TYPE_ID>9</SW_TYPE_ID><SW_TYPE_ID>10</SW_TYPE_ID></SW_TYPES><CONFIG_PARAMETER></CONFIG_PARAMETER></CHECK_SIM_RESPONSE>";
            else
                return Cerberin.checkSim(request);
        }
        /// <summary>
        /// (WS)Gets the GET_HWID through Cerberus.getHWID
        /// There is no in parameters
        /// </summary>
        /// <returns>XML string with the GET_HWID out parameters</returns>
        public string GetHWID()
        {
            if (configuration.GetStrValue("Configuration_EnableWebservices") == "0")
                return "<GET_HWID_RESPONSE><HWID>CZC4501Q8M</HWID><RETURN_CODE>0</RETURN_CODE></GET_HWID_RESPONSE>";
            else
                return Cerberin.getHWID();
        }
        /// <summary>
        /// (WS)Gets the GET_SERIAL_NUMBER through Cerberus.getSerialNumber
        /// There is no in parameters
        /// </summary>
        /// <returns>XML string with the GET_SERIAL_NUMBER out parameters</returns>
        public string GetSerial()
        {
            if (configuration.GetStrValue("Configuration_EnableWebservices") == "0")
               return "<GET_SERIAL_NUMBER_RESPONSE><SERIAL_NUMBER>smk_dev_tester</SERIAL_NUMBER><HWID>UNITY_EDITOR_HWID</HWID><RETURN_CODE>0</RETURN_CODE></GET_SERIAL_NUMBER_RESPONSE>";
            else
                return Cerberin.getSerialNumber();
        }
        /// <summary>
        /// Spcifies the execution mode.
        /// returns the ACTIVE value if 0 or 1 in ReturnCode, false otherwise.
        /// </summary>
        /// <param name="errorCode">Value retrieved from Cerberus.checkSim. RETURNCODE</param>
        /// <returns>ACTIVE value if ErrorCode==0 or ErrorCode==1, false otherwise</returns>
        public bool isOK(int errorCode)
        {
            for (int i = 0; i < okErrorCodes.Length; i++)
            {
                if (okErrorCodes[i] == errorCode){ return IsExecutionAllowed();}
            }
            return false;
        }
        /// <summary>
        /// Spcifies the execution mode if execution is no allowed due to ACTIVE value false.
        /// returns true if 0 or 1 in ReturnCode, false otherwise.
        /// </summary>
        /// <param name="errorCode">Value retrieved from Cerberus.checkSim. RETURNCODE</param>
        /// <returns>True(ErrorCode==0 or ErrorCode==1) or false otherwise</returns>
        public bool isOKNoActive(int errorCode)
        {
            for (int i = 0; i < okErrorCodes.Length; i++)
            {
                if (okErrorCodes[i] == errorCode){ return true;}
            }
            return false;
        }
        /// <summary>
        /// Gets a string value  for a given Key from the CHECK_SIM parameters
        /// </summary>
        /// <param name="key">The key to look for.</param>
        /// <returns>the value associated to the key</returns>
        public string GetStrParameter(string key)
        {
            try
            {
                return CheckSimParameters[key];
            }
            catch(System.Exception e)
            {
                string message = "Cerberus: GetStrParameter failed. Value cannot be found for " + key + ". More info is included below:";
                logger.Log(message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Gets a boolean value for a given Key from the CHECK_SIM parameters.
        /// The value is parsed from string to bool.
        /// </summary>
        /// <param name="key">The key to look for.</param>
        /// <returns>the value associated to the key</returns>
        public bool GetBoolParameter(string key)
        {
            try
            {
                return bool.Parse(CheckSimParameters[key]);
            }
            catch (System.Exception e)
            {
                string message = "Cerberus: GetBoolParameter failed. Value cannot be found for " + key + " or it cannot be parsed. More info is included below:";
                logger.Log(message);
                return false;
            }
        }
        /// <summary>
        /// Gets an Int value for a given Key from the CHECK_SIM parameters.
        /// The value is parsed from string to int.
        /// </summary>
        /// <param name="key">The key to look for.</param>
        /// <returns>the value associated to the key</returns>
        public int GetIntParameter(string key)
        {
            try
            {
                return int.Parse(CheckSimParameters[key]);
            }
            catch (System.Exception e)
            {
                string message = "Cerberus: GetIntParameter failed. Value cannot be found for " + key + " or it cannot be parsed. More info is included below:";
                logger.Log(message);
                return -1;
            }
        }
        /// <summary>
        /// Gets the RETURN_MESSAGE value from the CHECK_SIM parameters.
        /// </summary>
        /// <returns>The RETURN_MESSAGE value from the CHECK_SIM parameters</returns>
        public string GetReturnMessagefromCHECKSIM()
        {
            try
            {
                return CheckSimParameters["RETURN_MESSAGE"];
            }
            catch (System.Exception e)
            {
                string message = "Cerberus: GetReturnMessagefromCHECKSIM failed. Value cannot be found for RETURN_MESSAGE.";
                logger.LogException(new SMKException((int)ErrorDomain.CERBERUS, (int)ErrorCode.CERBERUS_PARSER_DOING_IT_BADLY, message + "\n" + e.ToString()));
                logger.LogError(logTag,message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Gets the HWID value from the HWID parameters.
        /// </summary>
        /// <returns>The HWID value from the HWID parameters</returns>
        public string GetHWIDfromHWID()
        {

            try
            {
                
                return HWIDParameters["HWID"];
            }
            catch (System.Exception e)
            {
                string message = "Cerberus: GetHWIDfromHWID failed. Value cannot be found for HWID.";
                logger.LogWarning(logTag,message);
                return string.Empty;
            }
            
        }
        /// <summary>
        /// Gets the RETURN_MESSAGE value from the HWID parameters.
        /// </summary>
        /// <returns>The RETURN_MESSAGE value from the HWID parameters</returns>
        public string GetReturnMessagefromHWID()
        {
            try
            {
                return HWIDParameters["RETURN_MESSAGE"];
            }
            catch (System.Exception e)
            {
                string message = "Cerberus: GetReturnMessagefromHWID failed. Value cannot be found for RETURN_MESSAGE.";
                logger.LogWarning(logTag,message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Gets the SERIAL_NUMBER value from the SERIAL_NUMBER parameters.
        /// </summary>
        /// <returns>The SERIAL_NUMBER value from the SERIAL_NUMBER parameters</returns>
        public string GetSerialNumberfromSerialNumber()
        {
            try
            {
                return SerialNumberParameters["SERIAL_NUMBER"];
            }
            catch (System.Exception e)
            {
                string message = "Cerberus: GetSerialNumberfromSerialNumber failed. Value cannot be found for SERIAL_NUMBER.";
                logger.LogWarning(logTag,message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Gets the RETURN_MESSAGE value from the SERIAL_NUMBER parameters.
        /// </summary>
        /// <returns>The RETURN_MESSAGE value from the SERIAL_NUMBER parameters</returns>
        public string GetReturnMessagefromSerialNumber()
        {
            try
            {
                return SerialNumberParameters["RETURN_MESSAGE"];
            }
            catch (System.Exception e)
            {
                string message = "Cerberus: GetReturnMessagefromSerialNumber failed. Value cannot be found for RETURN_MESSAGE.";
                logger.LogWarning(logTag,message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the response of the CheckSim and stores the Values.
        /// </summary>
        /// <param name="response">XML response from CheckSim</param>
        /// <returns>Returncode</returns>
        /// <see cref="ReadXML"/>
        /// <see cref="isOK"/>
        /// <see cref="GetBoolParameter"/>
        /// <see cref="GetReturnMessagefromCHECKSIM"/>
        /// <see cref="GetStrParameter"/>
        /// <see cref="GetIntParameter"/>
        public int ReadCheckSimResponse(string response)
        {
            return ReadResponse("CHECK_SIM_RESPONSE", response, CheckSimParameters);
        }
        /// <summary>
        /// Reads the response of the SerialNumber and stores the Values.
        /// </summary>
        /// <param name="response">XML response from SerialNumber</param>
        /// <returns>Returncode</returns>
        /// <see cref="ReadXML"/>
        /// <see cref="GetSerialNumberfromSerialNumber"/>
        /// <see cref="GetReturnMessagefromSerialNumber"/>
        public int ReadGetSerialNumberResponse(string response)
        {
            return ReadResponse("GET_SERIAL_NUMBER_RESPONSE", response, SerialNumberParameters);
        }

        /// <summary>
        /// Reads the response of the HWID and stores the Values.
        /// </summary>
        /// <param name="response">XML response from HWID</param>
        /// <returns>Returncode</returns>
        /// <see cref="ReadXML"/>
        /// <see cref="GetHWIDfromHWID"/>
        /// <see cref="GetReturnMessagefromHWID"/>
        public int ReadGetHWIDResponse(string response)
        {
            return ReadResponse("GET_HWID_RESPONSE", response, HWIDParameters);
        }
        /// <summary>
        /// Reads the response and stores the Values.
        /// Returns the return code value.
        /// </summary>
        /// <param name="nodename">The Root node name of the response</param>
        /// <param name="response">The XML response from SerialNumber</param>
        /// <param name="parameters">The parameters where the response root node properties will be stored</param>
        /// <returns>The returnCode</returns>
        private int ReadResponse(string nodename, string response, Dictionary<string, string> parameters)
        {
            int returnCode=-777;
            ReadXML(nodename, response, parameters);
            if (parameters.ContainsKey("RETURN_CODE"))
            {
                try
                {
                    returnCode = int.Parse(parameters["RETURN_CODE"]);
                }
                catch
                {
                    returnCode = -777;
                    string message = "Cerberus: ReadResponse failed. RETURN_CODE cannot be found for " + nodename + ".";
                    logger.LogException(new SMKException((int)ErrorDomain.CERBERUS,(int)ErrorCode.CERBERUS_RESPONSE_NOT_PARSED, message));
                    logger.LogError(logTag, message);
                }
               
            }
            return returnCode;
        }

        /// <summary>
        /// Reads the response from any WS and stores the Values.
        /// </summary>
        /// <param name="nodename">The Root node name of the response</param>
        /// <param name="xmlSource">The XML response to be read form the WS</param>
        /// <param name="parameters">The parameters where the response root node properties will be stored</param>
        private void ReadXML(string nodename, string xmlSource, Dictionary<string,string> parameters)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlSource);

            var rootNode = doc.DocumentElement;
            if (nodename.Equals(rootNode.Name)||rootNode.Name.Equals("CHECKSIMNET4_RESPONSE"))//CHEKSIMNET is not corresponding to the expected node CHECK_SIM_RESPONSE, so it has to be customized
            {
                foreach (XmlNode node in rootNode.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        if(!parameters.ContainsKey(node.Name)){
                            parameters.Add(node.Name,node.InnerXml);
                        }else{
                            string message = "Cerberus: ReadXML failed. PARAMETER -" + node.Name + "- already exists with value -" + parameters[node.Name] + "- changed to: -"+node.InnerXml+"- .";
                            logger.Log(logTag,message);
                            parameters[node.Name] = node.InnerXml;
                        }

                        if (node.Name.Equals("SIM_INFO"))
                        {
                            foreach (XmlNode subnode in node.ChildNodes)
                            {
                                if (!parameters.ContainsKey(subnode.Name))
                                {
                                    parameters.Add(subnode.Name, subnode.InnerXml);
                                }
                                else
                                {
                                    string message = "Cerberus: ReadXML failed. PARAMETER -" + subnode.Name + "- already exists with value -" + parameters[subnode.Name] + "- changed to: -" + subnode.InnerXml + "- .";
                                    logger.Log(logTag,message);
                                    parameters[subnode.Name] = subnode.InnerXml;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                string message = "Cerberus: ReadXML failed. NodeName -"+nodename+"- does not match with root node -"+rootNode.Name+"-.";
                logger.LogException(new SMKException((int)ErrorDomain.CERBERUS,(int)ErrorCode.CERBERUS_RESPONSE_WRONG_NODENAME,message));
                logger.LogError(logTag,message);
            }
        }
        /// <summary>
        /// Creates the Cerberus CheckSim request with some of the parameters of the SIM.
        /// The remaining ones are encrypted in the batch file
        /// </summary>
        /// <returns>XML string value</returns>
        public string WriteCheckSimRequest()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb);
            writer.WriteStartElement("CHECK_SIM_REQUEST");
            
            int simtype=configuration.GetSoftwareType();
            writer.WriteElementString("SOFTWARE_TYPE", simtype.ToString());
            writer.WriteElementString("TIME_OUT", timeOut.ToString());
            writer.WriteElementString("SAVE_LOG", saveLog.ToString().ToLowerInvariant());
            writer.WriteElementString("SOFTWARE_VERSION", VersionReader.GetPublicVersion());
            writer.WriteElementString("INTERNAL_VERSION", VersionReader.GetInternalVersion());
            writer.WriteFullEndElement();
            writer.Close();
            sb.Replace(Encoding.Unicode.WebName,Encoding.UTF8.WebName);
            return sb.ToString();
        }

        /// <summary>
        /// Gets the Authentication type frtom the AUTHENTICATION_TYPE out parameter of CheckSim
        /// </summary>
        /// <returns>AuthenticationType. BIOMETRY_AND_ID in case of error</returns>
        public ContextParamKeys.AuthenticationType GetAuthenticationType()
        {
            try
            {
                int authenticationType = GetIntParameter("AUTHENTICATION_TYPE");
                return (authenticationType == 0) ? ContextParamKeys.AuthenticationType.ID : (ContextParamKeys.AuthenticationType)authenticationType;
            }
            catch
            {
                return ContextParamKeys.AuthenticationType.BIOMETRY_AND_ID;
            }
        }
        /// <summary>
        /// Gets if the firmware is update in Batch
        /// </summary>
        /// <returns>True if firmware is update in batch. False otherwise</returns>
        public bool isBatch()
        {
            try
            {
                return GetBoolParameter("BATCH");
            }
            catch (SMKException exc)
            {
                logger.Log(exc.ToString());
                return false;
            }
        }
        public bool IsExecutionAllowed() { try { return GetBoolParameter("ACTIVE"); } catch { return false; } }
        public bool IsUpdateAllowed() { try { return GetBoolParameter("UPDATE"); } catch { return false; } }
    }
}
