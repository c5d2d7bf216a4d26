// Stand-in for the maker's COM SOAP clients of its servers (SMKsocratesCOMDLL.socratesSOAP, ProSimuladorDLL.proSimSOAP,
// DynadvertDLL.Dynadvert). ProSimulador and Dynadvert are not reachable: a request fails as a refused connection.
// The school server (socratesSOAP) is played from a store, the folder the SOCRATES_STORE environment variable names
// (unset: no server, a request is never answered and the callers' own timeout reports it). It answers each request at
// once, through the given callback, in the reply layout the callers parse:
//   Students/<CPF>.xml  the student's login reply (StudentProfile, freeExercise, exercises, scheduledExercise);
//   Exercises/<ID>.xml  the exercise-info reply (ExerciseType, ScheduledExercise, ExerciseConfig, TMFilePath under TM/);
//   Sessions/<N>.xml    written here: the requests of each session it opens (at login and at an exercise's begin).
// A login naming no student (the simulator's initial login) gets 106 (ask for the login); an unknown student, exercise
// or session gets 1; a TM file not in the store 502 (the TM download error).
// The mark of an ended exercise is 1 (passed) when its results hold no infraction, else 0; it is kept in the
// student's teaching plan.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace SMKsocratesCOMDLL
{
    public delegate void SOAPResponse(string response);

    public class socratesSOAP
    {
        public string lastRequest;

        public void sendSOAPMessage(string request, SOAPResponse onResponse)
        {
            lastRequest = request;
            string store = Environment.GetEnvironmentVariable("SOCRATES_STORE");
            if (!string.IsNullOrEmpty(store) && Directory.Exists(store))
                onResponse(Answer(store, XElement.Parse(request)).ToString());
        }

        static XElement Answer(string store, XElement request)
        {
            string Field(string name) => (string)request.Element(name);
            string student = Path.Combine(store, "Students", Field("StudentCPF") + ".xml");
            string sessions = Directory.CreateDirectory(Path.Combine(store, "Sessions")).FullName;
            switch (request.Name.LocalName)
            {
                case "LoginRequest":
                    if (string.IsNullOrEmpty(Field("StudentCPF") + Field("StudentFingerprint"))) return Reply("LoginResponse", 106, "Ask for login");
                    if (Field("StudentCPF") == null || !File.Exists(student)) return Reply("LoginResponse", 1, "Unknown student");
                    return Reply(XElement.Load(student), 0, "OK", new XElement("SessionID", Open(sessions, request)));
                case "ExerciseInfoRequest":
                    string exercise = Path.Combine(store, "Exercises", Field("ExerciseID") + ".xml");
                    if (Field("ExerciseID") == null || !File.Exists(exercise)) return Reply("ExerciseInfoResponse", 1, "Unknown exercise");
                    XElement info = XElement.Load(exercise);
                    XElement tm = info.Element("TMFilePath");
                    if (!string.IsNullOrEmpty((string)tm))
                    {
                        tm.Value = Path.Combine(store, "TM", tm.Value);
                        if (!File.Exists(tm.Value)) return Reply("ExerciseInfoResponse", 502, "TM file not found: " + tm.Value);
                    }
                    return Reply(info, 0, "OK");
                case "SessionBeginRequestMessage":
                    if (Field("StudentCPF") == null || !File.Exists(student)) return Reply("SessionBeginResponseMessage", 1, "Unknown student");
                    return Reply("SessionBeginResponseMessage", 0, "OK", new XElement("SessionID", Open(sessions, request)));
                case "SessionEndRequestMessage":
                    string session = Path.Combine(sessions, Field("SessionID") + ".xml");
                    XElement begun = File.Exists(session) ? XElement.Load(session) : null;
                    XElement begin = begun?.Element("SessionBeginRequestMessage");
                    if (begin == null || begun.Element(request.Name) != null) return Reply("SessionEndResponseMessage", 1, "Unknown session");
                    XElement results = request.Element("ExerciseResults");
                    string mark = results != null && !(results.Element("infractions")?.HasElements ?? false) ? "1" : "0";
                    begun.Add(request);
                    begun.Save(session);
                    student = Path.Combine(store, "Students", (string)begin.Element("StudentCPF") + ".xml");
                    XElement plan = XElement.Load(student);
                    foreach (XElement done in plan.Descendants("Exercise").Where(e => (string)e.Attribute("id") == (string)begin.Element("ExerciseID")))
                        done.SetAttributeValue("calification", mark);
                    plan.Save(student);
                    return Reply("SessionEndResponseMessage", 0, "OK", new XElement("ExerciseCalification", mark));
                case "LogoutRequest":
                    return Reply("LogoutResponse", 0, "OK");
            }
            return Reply(request.Name.LocalName.Replace("Request", "Response"), 1, "Unknown request");
        }

        // A new session, numbered after those in the store, holding the request that opened it.
        static string Open(string sessions, XElement request)
        {
            string id = (Directory.GetFiles(sessions).Length + 1).ToString();
            new XElement("Session", request).Save(Path.Combine(sessions, id + ".xml"));
            return id;
        }

        static XElement Reply(string name, int code, string message, params XElement[] content) => Reply(new XElement(name), code, message, content);

        static XElement Reply(XElement reply, int code, string message, params XElement[] content)
        {
            reply.AddFirst(new XElement("ReturnCode", code), new XElement("ReturnMessage", message), content);
            return reply;
        }
    }
}

namespace ProSimuladorDLL
{
    public class proSimSOAP
    {
        public string sendSOAPMessage(string request)
        {
            throw new WebException("ProSimulador server not reachable.", WebExceptionStatus.ConnectFailure);
        }
    }
}

namespace DynadvertDLL
{
    public class Dynadvert
    {
        public string sendSoapMessage(string request)
        {
            throw new WebException("Dynadvert server not reachable.", WebExceptionStatus.ConnectFailure);
        }
    }
}

// Imported by the interop and GUI services, which use nothing from them.
namespace SMKSocratesCOMDLL { internal static class NamespaceMarker { } }
namespace REDSocrates { internal static class NamespaceMarker { } }
namespace REDGolfCartSocrates { internal static class NamespaceMarker { } }
