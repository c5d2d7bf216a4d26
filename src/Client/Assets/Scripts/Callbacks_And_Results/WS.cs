/*
 * Runs one request/response transaction through a template: subclasses write the request, perform
 * the call, parse the reply and map error codes, while this class handles sequencing, fakes,
 * timeouts and logging. AsynchronousExecution writes the request, loads optional fake request and
 * response text, then either starts a background thread running Call or leaves Call for the first
 * CheckResponse. CheckResponse is polled until it turns the stored response, a timeout or a
 * missing result into a WSResult, hands it to the registered callback once and clears it. Request,
 * response, fake and result fields shared with the worker thread are read and written under
 * lock(this). SynchronousExecution wraps this by polling CheckResponse every 500 ms until its own
 * callback fires.
 */
using UnityEngine;
using System;

public abstract class WS
{
	protected TellaDor.Services.ILocalizationService _localization;

	private System.Action<WSResult> m_ResponseTarget = null;
    private WSPopUpData m_WSPopUpData;

	/// <summary>
	/// Codes are relative: every error result adds ErrorOffset() to one of these, so with an offset
	/// of 100 a call timeout becomes 115. Only the success code 0 is used without the offset, when
	/// the service is disabled.
	/// </summary>
	private static int m_OkReturnCode = 0;	
	private static int m_UnknownErrorReturnCode = 1;
		
	/// <summary>
	/// Request-stage codes are 2–4, 14, 16 and 19; call-stage codes are 5–7, 15, 17 and 20;
	/// response-stage codes are 8–13, 18 and 21.
	/// </summary>
	private static int m_RequestArgumentNullExceptionReturnCode = 2;
	private static int m_RequestInvalidOperationExceptionReturnCode = 3;
	private static int m_RequestEncoderFallbackExceptionReturnCode = 4;
	private static int m_CallArgumentNullExceptionReturnCode = 5;
	private static int m_CallArgumentExceptionReturnCode = 6;
	private static int m_CallArgumentOutOfRangeExceptionReturnCode = 7;
	private static int m_ResponseArgumentNullExceptionReturnCode = 8;
	private static int m_ResponseArgumentExceptionReturnCode = 9;
	private static int m_ResponseXmlExceptionReturnCode = 10;
	private static int m_ResponseInvalidOperationExceptionReturnCode = 11;
	private static int m_ResponseFormatExceptionReturnCode = 12;
	private static int m_ResponseOverflowExceptionReturnCode = 13;
	private static int m_RequestEmptyReturnCode = 14;
	private static int m_CallTimeoutReturnCode = 15;
	
	private static int m_RequestUnknownErrorReturnCode = 16;
	private static int m_CallUnknownErrorReturnCode = 17;
	private static int m_ResponseUnknownErrorReturnCode = 18;
	
	private static int m_RequestNullReferenceExceptionReturnCode = 19;
	private static int m_CallNullReferenceExceptionReturnCode = 20;
	private static int m_ResponseNullReferenceExceptionReturnCode = 21;

    /// <summary>
    /// Element names whose bodies Censor masks before request or response text is written to the
    /// log.
    /// </summary>
    private static readonly string[] m_CensorStrings = { 
		"STUDENT_PICTURE", 
		"INSTRUCTOR_PICTURE", 
		"STUDENT_FINGERPRINT", 
		"INSTRUCTOR_FINGERPRINT", 
		"ALUMN_BIO", 
		"ALUMN_CPF", 
		"INSTRUCTOR_BIO", 
		"INSTRUCTOR_CPF",
		"SERIAL_NUMBER",
		"SVN_EXT_USERNAME",
		"SVN_EXT_PASSWORD",
		"TOKEN_ID",
		"STUDENT_WSQ",
		"INSTRUCTOR_WSQ"};

	/// <summary>
	/// A single logger shared by every instance, taken from the log manager singleton when the type
	/// is initialized.
	/// </summary>
	protected static TellaDor.Log.IExtendedLogger logger = Singleton<TellaDor.Log.LogManager>.Instance.GetLogger();
	
    /// <summary>
    /// Set when a request is dispatched; CheckResponse compares elapsed real time against
    /// m_Timeout, which is in seconds (120).
    /// </summary>
    private float m_StartingTime = 0.0f;	
	private float m_Timeout = 2*60f; /*2 min*/
	private string m_FakeRequest = string.Empty;
	private string m_Request = string.Empty;
	private string m_FakeResponse = string.Empty;
	private string m_Response = string.Empty;
	private WSResult m_WSResult = null;
	private WSResult m_SyncrhonousWSResult = null;
	/// <summary>
	/// Makes a non-threaded service run Call only on the first CheckResponse after each
	/// AsynchronousExecution.
	/// </summary>
	private bool firstCheckResponseCalling = true;
	
	[Zenject.Inject]
	protected TellaDor.Configuration.IConfiguration Configuration;

    [Zenject.Inject]
    protected TellaDor.Services.IInteropService InteropService;

    /// <summary>
    /// Init is a virtual call from the base constructor, so the subclass override runs before the
    /// subclass constructor body and before any [Inject] field can have been set.
    /// </summary>
    public WS()
    {
        m_WSPopUpData = ScriptableObject.CreateInstance<WSPopUpData>();
        m_WSPopUpData.message = GetNotStartedTransactionStateMessage();

		Init();
    }	

	protected abstract void Init();
	protected abstract bool IsEnabled();
	protected abstract string GetFakeRequestKey();
	protected abstract string GetFakeResponseKey();
	protected abstract string WriteRequest();
	protected abstract bool CallInThread();
	protected abstract string Request(string request);
	protected abstract WSResult ReadResponse(string response);
	protected abstract string RequestSummary();
	protected abstract string ResponseSummary();
	protected abstract int ErrorOffset();
	
	/// <summary>
	/// This overload starts the transaction inside the constructor, so request writing and fake
	/// loading happen during construction.
	/// </summary>
	public WS(System.Action<WSResult> responseTarget)
	{
        m_WSPopUpData = ScriptableObject.CreateInstance<WSPopUpData>();
        m_WSPopUpData.message = GetNotStartedTransactionStateMessage();
        Init();
		AsynchronousExecution(responseTarget);
        GetNotStartedTransactionStateMessage();
	}

    public WSPopUpData GetPopUpData()
    {
        return m_WSPopUpData;
    }
	
	/// <summary>
	/// Blocks the calling thread. The stored result is reset afterwards so the same instance can be
	/// executed again.
	/// </summary>
	public WSResult SynchronousExecution()
	{
		AsynchronousExecution(new System.Action<WSResult>(SynchronousExecutionCallBack));
		while(m_SyncrhonousWSResult == null)
		{
			CheckResponse();
			System.Threading.Thread.Sleep(500);
		}
		
		WSResult result = m_SyncrhonousWSResult;
		m_SyncrhonousWSResult = null;
		
		return result;
	}
	
	private void SynchronousExecutionCallBack(WSResult wsResult)
	{
		m_SyncrhonousWSResult = wsResult;
	}
	
	public void AsynchronousExecution(System.Action<WSResult> responseTarget)
	{
		// Resetting the flag and callback lets one instance be reused for successive transactions.
		firstCheckResponseCalling = true;
		m_ResponseTarget = responseTarget;

        //InteropService can be null in standalone mode
        if (responseTarget != new System.Action<WSResult>(SynchronousExecutionCallBack))
        {
            // Delegate equality compares target and method, so registration is skipped only when
            // the caller is SynchronousExecution's own callback on this instance.
            if (InteropService != null) InteropService.Register(this);
        }

        if (!IsEnabled())
		{			
			// A disabled service skips writing and calling; the OK result is delivered by the next
			// CheckResponse.
			SetWSResult(new WSResult(m_OkReturnCode, this));
		}
		else
		{
			WriteRequestCatchingExceptions();
			// A result already present here can only be an error from writing the request,
			// including an empty request, so dispatch is skipped.
			if(GetWSResult() != null)
			{
				return;
			}
			
            // Fakes are read once per execution; ReadFake advances the index stored in the fake
            // file, so each execution consumes the next transaction.
            SetFakeRequest(ReadFakeRequest());
            SetFakeResponse(ReadFakeResponse());

			// The timeout clock starts at dispatch, after the request has been written.
			m_StartingTime = Time.realtimeSinceStartup;

            logger.Log(GetType().ToString() + "[" + GetHashCode() + "]" + Censor(GetRequest()) + ": " + RequestSummary());
            logger.Log(GetType().ToString() + "[" + GetHashCode() + "]" + Censor(GetRequest()) + ": " + RequestSummary());

			if(CallInThread())
			{
				System.Threading.Thread threadObject = new System.Threading.Thread(Call);
				// A background thread does not keep the process alive; a non-threaded service
				// instead runs Call on the polling thread at the first CheckResponse.
				threadObject.IsBackground = true;
				threadObject.Start();
			}
		}
	}
	
	protected void Call()
	{
		string response = RequestWithCodedErrors();
		// A result set during the call is an error, so any response text is discarded; otherwise
		// the response waits for CheckResponse to parse it.
		if(GetWSResult() != null)
		{
		}
		else
			SetResponse(response);

	}
	
	/// <summary>
	/// Returns false while still waiting and true once a result has been produced and passed to the
	/// callback.
	/// </summary>
	public bool CheckResponse()
	{
		if (!CallInThread() && firstCheckResponseCalling)
		{
			Call();
			firstCheckResponseCalling = false;
		}
			
		WSResult wsResult = GetWSResult();
		if(wsResult == null)
		{
			string response = GetResponse();
            // Logged on every poll, including while the response is still empty.
            logger.Log("Response:\n" + Censor(response));
            // An empty string means no response yet, so a Request that returns empty text is
            // treated as pending and ends in the timeout branch after 120 seconds.
            if (response != string.Empty)
			{
				ReadResponseCatchingExceptions(response);
                logger.Log(Censor(response) + ": " + ResponseSummary());
                // Clearing the response makes sure it is parsed only once.
                SetResponse(string.Empty);
				wsResult = GetWSResult();
			}
            else
				if(Time.realtimeSinceStartup - m_StartingTime >= m_Timeout)
				{
					// In this branch GetResponse is empty, so the message carries only the
					// request.
					wsResult= new WSResult(
						ErrorOffset() + m_CallTimeoutReturnCode,
						"Simulator timeout exceded. Timeout: " + m_Timeout + " sec.\n"
						+ "Request:"
						+ "\n" + GetRequest()
						+ "\n" + "Response:"
						+ "\n" + GetResponse(),
						this);
					SetWSResult(wsResult);
				}
                else
                    return false;
		}
		
		// Reached when ReadResponse returned null, because SetWSResult ignores null and leaves no
		// result; this yields code 1 plus the offset.
		if(wsResult == null)//If after this, WSResult is null, the condition wsResult == null is still null
		{
			wsResult= new WSResult(
				ErrorOffset() + m_UnknownErrorReturnCode,
				"There is no Response neither WSResult after calling WS.GetWSResult at WS.CheckResponse."
				+ "\n" + "Request:"
				+ "\n" + GetRequest()
				+ "\n" + "Response:"
				+ "\n" + GetResponse(),
				this);
			SetWSResult(wsResult);
		}
		
		if(m_ResponseTarget != null)
		{
			m_ResponseTarget(wsResult);
			// The callback is cleared so a later CheckResponse cannot deliver a second result to
			// it.
			m_ResponseTarget = null;
		}
		
		lock(this)
		{
			// Clearing the result lets the next AsynchronousExecution start without a stale result
			// being taken for an early error.
			m_WSResult = null;
		}
		
		return true;
	}
	
	/// <summary>
	/// Any exception while writing becomes an error result instead of escaping; for example, an
	/// ArgumentNullException with offset 100 gives code 102.
	/// </summary>
	private void WriteRequestCatchingExceptions()
	{
		try
		{
            m_WSPopUpData.message = GetWrittingRequestStateMessage();
            string request = WriteRequest();
            logger.Log("Request:\n" + Censor(request));
            SetRequest(request);
			// An empty request counts as a failure (code 14 plus the offset), not as a request to
			// send.
			if(request == string.Empty)
				SetWSResult(new WSResult(ErrorOffset() + m_RequestEmptyReturnCode, this));
		}
		catch(ArgumentNullException e)
		{
			SetWSResult(new WSResult(ErrorOffset() + m_RequestArgumentNullExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(InvalidOperationException e)
		{
			SetWSResult(new WSResult(ErrorOffset() + m_RequestInvalidOperationExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(System.Text.EncoderFallbackException e)
		{
			SetWSResult(new WSResult(ErrorOffset() + m_RequestEncoderFallbackExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(NullReferenceException e){
			SetWSResult(new WSResult(ErrorOffset() + m_RequestNullReferenceExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(Exception e){
			SetWSResult(new WSResult(ErrorOffset() + m_RequestUnknownErrorReturnCode, GetFormattedException(e), this));
		}
	}
	
	/// <summary>
	/// The fake values are read and then cleared at once, so they apply to this single call only.
	/// </summary>
	private string RequestWithCodedErrors()
	{
		string response = string.Empty;

        string FakeRequest = GetFakeRequest();
        SetFakeRequest(string.Empty);

        string FakeResponse = GetFakeResponse();
        SetFakeResponse(string.Empty);

        // A fake response replaces the call entirely, so Request is not invoked; a fake request
        // only replaces the text that is sent.
        if (FakeResponse != string.Empty)
        {
            response = FakeResponse;
        }
        else
        {
            try
            {
                m_WSPopUpData.message = GetWaitingForResponseStateMessage();
				string searchRequest = string.Empty;
                if (FakeRequest != string.Empty)
                {
					searchRequest = FakeRequest;
                }
                else
                {
                    searchRequest = GetRequest();
                }

                response = Request(searchRequest);
            }
            catch (ArgumentNullException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallArgumentNullExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (ArgumentOutOfRangeException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallArgumentOutOfRangeExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (ArgumentException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallArgumentExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (NullReferenceException e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallNullReferenceExceptionReturnCode, GetFormattedException(e), this));
            }
            catch (Exception e)
            {
                SetWSResult(new WSResult(ErrorOffset() + m_CallUnknownErrorReturnCode, GetFormattedException(e), this));
            }
        }

        // Marked finished on success, on error and when a fake response is used.
        GetPopUpData().HasFinished = true;
        return response;
	}
	
	private void ReadResponseCatchingExceptions(string response)
	{
		try
		{
            m_WSPopUpData.message = GetReadingResponseStateMessage();
            // If ReadResponse returns null, SetWSResult ignores it and CheckResponse supplies the
            // unknown-error result.
            SetWSResult(ReadResponse(response)); //the final result for best case and extern errors
            // Runs only on success, so on a parse exception the request is still kept and appears
            // in GetFormattedException's text.
            SetRequest(string.Empty); //Destroy last request
            m_WSPopUpData.message = GetFinishedTransactionStateMessage();
		}
		catch(ArgumentNullException e)
		{
			SetWSResult(new WSResult(ErrorOffset() + m_ResponseArgumentNullExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(ArgumentException e)
		{
			SetWSResult(new WSResult(ErrorOffset() + m_ResponseArgumentExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(System.Xml.XmlException e)
		{
			SetWSResult(new WSResult(ErrorOffset() + m_ResponseXmlExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(InvalidOperationException e)
		{
			SetWSResult(new WSResult(ErrorOffset() + m_ResponseInvalidOperationExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(FormatException e)
		{
			SetWSResult(new WSResult(ErrorOffset() + m_ResponseFormatExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(OverflowException e)
		{
			SetWSResult(new WSResult(ErrorOffset() + m_ResponseOverflowExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(NullReferenceException e){
			SetWSResult(new WSResult(ErrorOffset() + m_ResponseNullReferenceExceptionReturnCode, GetFormattedException(e), this));
		}
		catch(Exception e)
        {
			SetWSResult(new WSResult(ErrorOffset() + m_ResponseUnknownErrorReturnCode, GetFormattedException(e), this));
		}
	}
	
	protected void SetRequest(string request)
	{
		lock(this)
		{
			m_Request = request;
		}
	}
	
	protected string GetRequest()
	{
		string request = string.Empty;
		lock(this)
		{
			request = m_Request;
		}
		
		return request;
	}
	
	protected void SetResponse(string response)
	{
		lock(this)
		{
			m_Response = response;
		}
	}
	
	protected string GetResponse()
	{
		string response = string.Empty;
		lock(this)
		{
			response = m_Response;
		}
		
		return response;
	}
	
	protected void SetFakeRequest(string fakeRequest)
	{
		lock(this)
		{
			m_FakeRequest = fakeRequest;
		}
	}
	
	protected string GetFakeRequest()
	{
		string fakeRequest = string.Empty;
		lock(this)
		{
			fakeRequest = m_FakeRequest;
		}
		
		return fakeRequest;
	}
	
	protected void SetFakeResponse(string fakeResponse)
	{
		lock(this)
		{
			m_FakeResponse = fakeResponse;
		}
	}
	
	protected string GetFakeResponse()
	{
		string fakeResponse = string.Empty;
		lock(this)
		{
			fakeResponse = m_FakeResponse;
		}
		
		return fakeResponse;
	}
		
	/// <summary>
	/// Null is ignored. Error results get their group code, code, message and interrupt flag from
	/// the subclass's GetError before they are published.
	/// </summary>
	protected void SetWSResult(WSResult wsResult)
	{
		if(wsResult == null)
			return;
		
		if(wsResult.IsError())
		{
			string groupErrorCode;
			string errorCode;
			string errorMessage;
			bool hasToInterrupt;
			
			GetError(wsResult.GetReturnCode(), wsResult.GetResultMessage(), out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);
			
			wsResult.SetGroupErrorCode(groupErrorCode);
			wsResult.SetErrorCode(errorCode);
			wsResult.SetErrorMessage(errorMessage);
			wsResult.SetHasToInterrupt(hasToInterrupt);
		}

		lock(this)
		{
			m_WSResult = wsResult;
		}
	}
	
	protected WSResult GetWSResult()
	{
		WSResult wsResult = null;
		
		lock(this)
		{
			wsResult = m_WSResult;
		}
		
		return wsResult;
	}
			
	abstract public bool IsError(int errorCode);
	abstract protected void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt);
	
	/// <summary>
	/// Applies each censored element name in turn to the output of the previous one.
	/// </summary>
	private static string Censor(string uncensored)
	{
		string censored = uncensored;
		foreach (string censorString in m_CensorStrings)
		{
			censored = CensorForNode(censored, censorString);
		}
		return censored;
	}

	private static readonly float m_SleepTime = 200;
	private static readonly float m_MaxWaitingTime = 180000; //180000 ms = 3 min.

	protected int GetEnableWebServicesLevel()
	{
		int defaultLevel = 1;
		// Configuration values below 1 are raised to 1; for example, 0 becomes 1 and 3 stays 3.
		return Mathf.Max(defaultLevel, Configuration.GetIntValue("Configuration_EnableWebservices"));
	}

	//--------------------
	//Private methods
	//--------------------

	private string GetFormattedException(Exception e)
	{
		// Includes the current request and response, so the error message carries the transaction
		// context.
		return "[" + e.GetType()
				+ "]" + e.Message
				+ "\n" + "---------Exception details---------"
				+ "\n" + "StackTrace:" + "\n" + e.StackTrace
				+ "\n" + "Request:" + "\n" + GetRequest()
				+ "\n" + "Response:" + "\n" + GetResponse()
				+ "\n" + "-------------";
	}

	/// <summary>
	/// Without a key there is no fake. The configuration value is tried first, an SMKException is
	/// logged and treated as missing, and an empty value falls back to the XML fake file.
	/// </summary>
	protected virtual string ReadFakeRequest()
	{
		string fakeRequest = string.Empty;
        string fakeRequestKey = GetFakeRequestKey();
        if (!string.IsNullOrEmpty(fakeRequestKey))
        {
            try
            {
                fakeRequest = Configuration.GetStrValue(fakeRequestKey); 
            }
            catch (TellaDor.Exceptions.SMKException e)
            {
                logger.Log(e.ToString());
            }
            if (string.IsNullOrEmpty(fakeRequest))
            {
                fakeRequest = ReadFake(fakeRequestKey);
            }
        }
		return fakeRequest;
	}

	/// <summary>
	/// Same lookup order as ReadFakeRequest, using the response key.
	/// </summary>
	protected virtual string ReadFakeResponse()
	{
		string fakeResponse = string.Empty;
	    string fakeResponseKey = GetFakeResponseKey();
	    if (!string.IsNullOrEmpty(fakeResponseKey))
	    {
	        try
	        {
	            fakeResponse = Configuration.GetStrValue(fakeResponseKey);
	        }
	        catch (TellaDor.Exceptions.SMKException e)
	        {
                logger.Log(e.ToString());
            }
            if (string.IsNullOrEmpty(fakeResponse))
            {
                fakeResponse = ReadFake(fakeResponseKey);
            }
        }
        return fakeResponse;

		
	}

    /// <summary>
    /// Any failure, such as a missing file, yields an empty string, which ReadFake treats as no
    /// fake.
    /// </summary>
    public string ReadStringFromFile(string file)
    {
        string contents = string.Empty;
        try
        {
            var sr = new System.IO.StreamReader(file);
            var r = new System.IO.StringReader(sr.ReadToEnd());
            contents = r.ReadToEnd();
            r.Close();
            sr.Close();
        }
        catch (Exception)
        {
        }
        return contents;
    }

	public System.Xml.XmlDocument ReadXMLDocumentFromString(string xmlSource)
    {
        System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
        // A null XmlResolver stops external resources referenced by the XML from being resolved.
        xDoc.XmlResolver = null;
        try
        {
            xDoc.LoadXml(xmlSource);
        }
        catch (Exception e)
        {
            logger.LogError("Error", "WS: ReadXMLDocumentFromString error --> " + e.ToString());
        }

        // On a parse error, the error is logged and a new, empty document is returned rather than
        // null.
        return xDoc;
    }
	
	public static void WriteFileFromString(string file, string xmlSource)
    {
        // The file is deleted and then rewritten in full with the new text.
        if (System.IO.File.Exists(file))
        {
            System.IO.File.Delete(file);
        }

        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(file))
        {
            sw.Write(xmlSource);
            sw.Close();
        }
    }
	
	public static string WriteStringFromXMLDocument(System.Xml.XmlDocument xmlDocument)
    {
		return xmlDocument.OuterXml;
    }

    /// <summary>
    /// Reads the file two directories above Application.dataPath, named after the key with .xml
    /// added, and cycles through its transactions on successive calls.
    /// </summary>
    protected string ReadFake(string file)
    {
        string answer = string.Empty;
        string filePath = Application.dataPath + "/../../" + file + ".xml";
		string xmlSource = ReadStringFromFile(filePath);
		if(!string.IsNullOrEmpty(xmlSource))
		{
			System.Xml.XmlDocument fake = ReadXMLDocumentFromString(xmlSource);
			if (fake != null)
			{
				int indexTrans = WSFakeReader.ReadTransactionIndex(fake);
				// Moves to the next transaction. For example, a stored index of 2 with
				// transactions 0–2 tries 3, finds nothing, and wraps to 0.
				indexTrans++;
				answer = WSFakeReader.ReadTransactionOfIndex(fake, indexTrans);
				if (!string.IsNullOrEmpty(answer))
				{
					// The index is written back only when a transaction was found, so a file
					// without transactions is never rewritten.
					WSFakeReader.WriteTransactionIndex(ref fake, indexTrans);
					WriteFileFromString(filePath, WriteStringFromXMLDocument(fake));
				}
				else
				{
					// Doesnt have this index, reset to the first one.
					indexTrans = 0;
					answer = WSFakeReader.ReadTransactionOfIndex(fake, indexTrans);
					if (!string.IsNullOrEmpty(answer))
					{
						WSFakeReader.WriteTransactionIndex(ref fake, indexTrans);
						WriteFileFromString(filePath, WriteStringFromXMLDocument(fake));
					}
				}
			}
		}
        return answer;
    }

    /// <summary>
    /// Replaces the contents of the specified node with "###" if it exists.
    /// </summary>
    /// <param name="uncensored">The uncensored.</param>
    /// <param name="nodeName">Name of the node.</param>
    /// <returns></returns>
    private static string CensorForNode(string uncensored, string nodeName)
    {
        try
        {
            string openingNode = "<" + nodeName + ">";
            string closingNode = "</" + nodeName + ">";

            string result = uncensored;
            int searchFrom = 0;
            while (true)
            {
                // Matches only the exact opening tag, without attributes; a missing opening or
                // closing tag ends the scan.
                int openIndex = result.IndexOf(openingNode, searchFrom);
                if (openIndex < 0)
                    break;
                int nodeBodyStart = openIndex + openingNode.Length;
                int closeIndex = result.IndexOf(closingNode, nodeBodyStart);
                if (closeIndex < 0)
                    break;
                int nodeBodyLength = closeIndex - nodeBodyStart;
                string mask = "";
                if (nodeBodyLength > 0)
                {
                    // For example, <TOKEN_ID>abcd</TOKEN_ID> becomes <TOKEN_ID>###(4
                    // characters)###</TOKEN_ID>; an empty body is left unchanged.
                    mask = "###(" + nodeBodyLength + " characters)###";
                    result = result.Substring(0, nodeBodyStart)
                        + mask
                        + result.Substring(closeIndex);
                }
                // Resumes after the closing tag, so the inserted mask is never scanned again.
                searchFrom = nodeBodyStart + mask.Length + closingNode.Length;
            }
            return result;
        }
        catch (Exception ex)
        {
            logger.LogWarning("Warning", "Error censoring log:\n" + ex.ToString());
            // On failure the log receives empty text instead of the unmasked input.
            return "";
        }
    }

    #region WSManager support messages

    /// <summary>
    /// These state strings are written to the popup data's message at each stage; subclasses may
    /// override them to supply their own.
    /// </summary>
    virtual protected string GetNotStartedTransactionStateMessage()
    {
        return "ws_generic_NotStarted";
    }

    virtual protected string GetWrittingRequestStateMessage()
    {
        return "ws_generic_WrittingRequest";
    }

    virtual protected string GetWaitingForResponseStateMessage()
    {
        return "ws_generic_WaitingForResponse";
    }

    virtual protected string GetReadingResponseStateMessage()
    {
        return "ws_generic_ReadingResponse";
    }

    virtual protected string GetFinishedTransactionStateMessage()
    {
        return "ws_generic_Finished";
    }

    #endregion
}
