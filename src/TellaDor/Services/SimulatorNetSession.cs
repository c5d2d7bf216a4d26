/*
 * Holds one simulator connection's address, port, student, status and serial number; neither
 * constructor sets the row index or timestamp, so both start at zero.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services {
  [Serializable]
  public class SimulatorNetSession {
    public string Address { get; set; }
    public string Port { get; set; }
    public IStudent Student { get; set; }
    public string Status { get; set; }
    public string SerialNumber { get; set; }
    public int RowIndex { get; set; }
    public float LastTimeStamp;

    /// <summary>
    /// Supplies a new BaseStudent, so a session built without a student still has a non-null
    /// Student.
    /// </summary>
    public SimulatorNetSession(String address, String port, String status, String serialNumber) : this(address, port, new BaseStudent(), status, serialNumber) { }

    public SimulatorNetSession(String address, String port, IStudent student, String status, String serialNumber) {
      this.Address = address;
      this.Port = port;
      this.Student = student;
      this.Status = status;
      this.SerialNumber = serialNumber;
    }

    public override string ToString() {
      // Joins address and port with a colon, then adds the student's own string form.
      return string.Format("[SimulatorNetSession: Address={0}:{1}, Student={2}]", Address, Port, Student);
    }
  }
}
