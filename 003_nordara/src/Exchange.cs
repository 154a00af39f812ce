/*
 * Moves patient records between the Firebird user-data database and a hand-built XML file, in both
 * directions. Export writes every patient, or only listed ids, as a PATIENT element with its
 * appointments and their diagnostic, therapy and frequency-therapy records nested inside. Every
 * scalar value and id attribute is stored as Base64 of its UTF-8 text, while measure graphs are
 * Base64 of their raw bytes. GetImportList streams a file to list patient ids and FAMILY texts
 * without creating records. Import streams it again, parses each wanted PATIENT subtree into its
 * own XmlDocument and rebuilds the patient, its appointments and child records under new keys. The
 * element names written by the Get…XML methods must match the names the Load…FromXML methods test
 * for.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using nordara.Mivolor;
using FirebirdSql.Data.FirebirdClient;
using System.Globalization;

namespace nordara
{
    /// <summary>
    /// Has no fields and keeps no state between calls: each method works only on its arguments, the
    /// file it is given and the connections it opens, so calls can come in any order.
    /// </summary>
    public static class Exchange
    {
        /// <summary>
        /// An empty filter list means no filtering in the overload below, so this imports every
        /// patient in the file.
        /// </summary>
        public static void Import(string fname)
        {
            List<Guid> patGuidList = new List<Guid>();

            Import(fname, patGuidList);
        }

        /// <summary>
        /// Streams the file so only one patient subtree is held in memory at a time. A non-empty
        /// patGuidList limits the import to those ids, compared after decoding the id attribute,
        /// and a null list throws at Count. Every PATIENT id is decoded and parsed even when the
        /// patient is skipped, so one malformed id stops the import. Nothing here undoes patients
        /// already loaded before a later failure.
        /// </summary>
        public static void Import(string fname, List<Guid> patGuidList)
        {
            bool importList = patGuidList.Count > 0;
            
            using (XmlReader reader = XmlReader.Create(fname))
            {
                reader.MoveToContent();

                // On the first pass the reader sits on the root, so Read steps inward.
                // Short-circuiting keeps Read from being called while the reader already rests on
                // a PATIENT start tag.
                while ((reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == "PATIENT") || reader.Read())
                {
                    // Any other node, including the PATIENT end tag, is skipped and the loop
                    // condition reads on.
                    if (reader.NodeType != XmlNodeType.Element || (reader.Name.ToUpper() != "PATIENT"))
                        continue; // и уходим на новый виток

                    XmlDocument document = new XmlDocument();

                    // ReadOuterXml leaves the reader on the node after the patient's end tag; the
                    // loop reads on only when that node is not the next PATIENT.
                    document.LoadXml(reader.ReadOuterXml());

                    // The reader test above is case-insensitive but XPath is not, so an element
                    // spelled Patient passes the reader test and then fails here with the generic
                    // exception.
                    XmlNode patNode = document.SelectSingleNode("//PATIENT");
                    if (patNode == null)
                        throw new Exception("Unrecognized data");
                    if (patNode.Attributes == null )
                        throw new Exception("Unrecognized data");
                    if (patNode.Attributes["id"] == null)
                        throw new Exception("Unrecognized data");

                    // Reverses Export's Encode(p.ID.ToString()): Base64 text to the Guid's string
                    // form, then to a Guid.
                    Guid pId = new Guid(Decode(patNode.Attributes["id"].Value));

                    // Skipped patients have still been fully parsed into the XmlDocument; only the
                    // database work is avoided.
                    if (!importList || patGuidList.Contains(pId))
                        LoadPatientDataFromXML(patNode);
                    
                    // Forces collection of this patient's XmlDocument and waits for finalizers
                    // before the next patient is parsed, instead of letting garbage pile up over a
                    // large file.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                
                reader.Close();
            }
        }
    
        /// <summary>
        /// Builds a map from decoded patient id to decoded FAMILY text without creating any
        /// records; its keys are the same ids Import compares with patGuidList. It throws on a
        /// PATIENT with no ID attribute or with no non-empty FAMILY text. Dictionary.Add throws
        /// ArgumentException when two PATIENT elements share an id.
        /// </summary>
        public static Dictionary<Guid, string> GetImportList(string fname)
        {
            Dictionary<Guid, string> importList = new Dictionary<Guid, string>();

            XmlReaderSettings itmSettings = new XmlReaderSettings();
            // Without whitespace nodes, the Read after a FAMILY start tag lands directly on its
            // text node.
            itmSettings.IgnoreWhitespace = true;

            using (XmlReader reader = XmlReader.Create(fname, itmSettings))
            {
                reader.MoveToContent();

                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element || (reader.Name.ToUpper() != "PATIENT"))
                        continue; // и уходим на новый виток

                    Guid patID = Guid.Empty;

                    // Attribute names are upper-cased, so both id and ID match. The reader is left
                    // on an attribute, and the next Read continues with the element's content.
                    while (reader.MoveToNextAttribute()) // Мы не уходим из главного цита, а читаем дальше,
                        if (reader.Name.ToUpper() == "ID")// параллельно обрабатывая данные
                            patID = new Guid(Decode(reader.Value));

                    if (patID == Guid.Empty)
                        throw new Exception("Unrecognized data");

                    string text = string.Empty;

                    // Scans the patient's content up to its end tag; if several FAMILY elements
                    // appear, the last one read wins.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.ToUpper() == "PATIENT")
                            break;

                        if (reader.NodeType != XmlNodeType.Element || (reader.Name.ToUpper() != "FAMILY"))
                            continue;
                        // Steps into the FAMILY content. An empty FAMILY element gives an end tag
                        // or the next node rather than text, which leaves text unchanged.
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Text)
                            text = Decode(reader.Value);
                    }

                    if (text == string.Empty)
                        throw new Exception("Unrecognized data");
                    
                    importList.Add(patID, text);
                }

                reader.Close();
            }
            
            return importList;
        }

        /// <summary>
        /// An empty list exports every patient.
        /// </summary>
        public static void Export(string fname)
        {
            List<Guid> patGuidList = new List<Guid>();

            Export(fname, patGuidList);
        }

        /// <summary>
        /// Writes the XML by hand in four stages: the declaration, the EXPORTDATA root, one PATIENT
        /// fragment per exported patient, and the closing tag. Each piece is encoded to UTF-8
        /// separately and appended. File.Create truncates an existing file. A non-empty list
        /// exports only patients whose ID it contains.
        /// </summary>
        public static void Export(string fname, List<Guid> patGuidList)
        {
            using (FileStream tempStream = File.Create(fname))
            {
                Byte[] text = null;

                // GetBytes never includes the encoder's preamble, so no byte-order mark is written
                // even though the constructor is given true.
                text =
                    new UTF8Encoding(true).GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine);
                tempStream.Write(text, 0, text.Length);

                text = new UTF8Encoding(true).GetBytes("<EXPORTDATA version=\"1.0\">" + Environment.NewLine);
                tempStream.Write(text, 0, text.Length);
            
                bool exportList = patGuidList.Count > 0;
                
                // The whole patient list is fetched and filtered here, with a linear Contains over
                // patGuidList for each patient.
                foreach (Patient p in Patient.GetPatientList())
                {
                    if (!exportList)
                    {
                        text = new UTF8Encoding(true).GetBytes(GetPatientDataXML(p));
                        tempStream.Write(text, 0, text.Length);
                    }
                    else if (p != null && patGuidList.Contains(p.ID))
                    {
                        text = new UTF8Encoding(true).GetBytes(GetPatientDataXML(p));
                        tempStream.Write(text, 0, text.Length);
                    }
                }

                text = new UTF8Encoding(true).GetBytes("</EXPORTDATA>" + Environment.NewLine);
                tempStream.Write(text, 0, text.Length);

                tempStream.Close();
            }

            // Runs only after the file is closed and reclaims the per-patient strings built during
            // the export.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Every text value and id attribute passes through here, so raw user text never appears in
        /// the XML and needs no escaping. For example, "abc" becomes "YWJj". A null string throws
        /// in GetBytes, so exported string fields must not be null.
        /// </summary>
        private static string Encode(string data)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
        }

        /// <summary>
        /// Inverse of Encode. Text that is not valid Base64, such as a hand-edited plain value,
        /// throws FormatException and aborts the import.
        /// </summary>
        private static string Decode(string data)
        {
            byte[] decodedData = Convert.FromBase64String(data);

            return (Encoding.UTF8.GetString(decodedData));
        }

        #region Patient Export
        /// <summary>
        /// Writes the patient fields first and then one APPOINTMENT block per appointment.
        /// LoadPatientDataFromXML matches children by name, so their order does not matter to the
        /// importer.
        /// </summary>
        private static string GetPatientDataXML(Patient p)
        {
            StringBuilder df = new StringBuilder();

            df.AppendLine(string.Format("<PATIENT id=\"{0}\">", Encode(p.ID.ToString())));

            df.AppendLine(string.Format("<FAMILY>{0}</FAMILY>", Encode(p.Fio)));
            // SEX holds the decimal text of the byte from SexToByte; import reverses it with
            // Convert.ToByte and SexFromByte.
            df.AppendLine(string.Format("<SEX>{0}</SEX>", Encode(Patient.SexToByte(p.Sex).ToString())));
            // Every DATE-like element stores DateTime.ToBinary as decimal text. Import reverses it
            // with Convert.ToInt64 and DateTime.FromBinary, which keeps the DateTimeKind.
            df.AppendLine(string.Format("<BORNDATE>{0}</BORNDATE>", Encode(p.BornDate.ToBinary().ToString())));
            df.AppendLine(string.Format("<ADDRESS>{0}</ADDRESS>", Encode(p.Address)));
            df.AppendLine(string.Format("<PHONE>{0}</PHONE>", Encode(p.Phone)));

            // Each appointment's XML already ends with a newline, so Append rather than AppendLine
            // is used.
            foreach (Appointment a in Appointment.GetList(p.ID))
                df.Append(GetAppointmentDataXML(a));

            df.AppendLine("</PATIENT>");

            return df.ToString();
        }

        /// <summary>
        /// Nests all of an appointment's records inside its APPOINTMENT element, so importing an
        /// appointment brings its whole record set with it.
        /// </summary>
        private static string GetAppointmentDataXML(Appointment a)
        {
            StringBuilder s = new StringBuilder();

            s.AppendLine(string.Format("<APPOINTMENT id=\"{0}\">", Encode(a.ID.ToString())));

            // PATIENTID is written but skipped on import, where the appointment is attached to the
            // key returned by Patient.Create.
            s.AppendLine(string.Format("<PATIENTID>{0}</PATIENTID>", Encode(a.PatientID.ToString())));
            s.AppendLine(string.Format("<NOTES>{0}</NOTES>", Encode(a.Epicrise)));
            s.AppendLine(string.Format("<DATE>{0}</DATE>", Encode(a.Date.ToBinary().ToString())));

            // Complaint Data
            foreach (Complaint c in a.ComplaintList)
                s.AppendLine(string.Format("<COMPLAINT id=\"{0}\" />", Encode(c.ID.ToString())));

            // Organ Diagnistic data
            foreach (OrganDiagnosticData dd in a.GetDiagnosticData())
                s.Append(GetOrganDiagnosticDataXML(dd));

            // Localization data
            foreach (LocalizationData dd in LocalizationData.GetList(a.ID))
                s.Append(GetLocalizationDataXML(dd));

            // Meta Therapy Data
            foreach (MetaTherapyData m in MetaTherapyData.GetList(a.ID))
                s.Append(GetMetaTherapyDataXML(m));

            // Diac Therapy Data
            foreach (DiacTherapyData d in DiacTherapyData.GetList(a.ID))
                s.Append(GetDiacTherapyDataXML(d));

            // Vegeto Data
            foreach (VegetoData d in VegetoData.GetList(a.ID))
                s.Append(GetVegetoDataXML(d));

            // Vegeto Data Open
            foreach (VegetoOpenData d in VegetoOpenData.GetList(a.ID))
                s.Append(GetVegetoDataOpenXML(d));

            // Freq Therapy Data
            s.Append(GetFreqTherapyDataXML(a.ID, "therapy", "FREQTHERAPY"));
            // Each table name and node name pair here must match the node-to-table mapping in
            // LoadAppointmentDataFromXML, or rows would be restored into the wrong table.
            s.Append(GetFreqTherapyDataXML(a.ID, "therapy_personal", "FREQTHERAPYPERSONAL"));
            s.Append(GetFreqTherapyDataXML(a.ID, "therapy_plazma", "FREQTHERAPYPLAZMA"));

            s.AppendLine("</APPOINTMENT>");

            return s.ToString();
        }

        /// <summary>
        /// ORGANID comes from the nested OrganData, and the importer requires it to parse as a
        /// Guid.
        /// </summary>
        private static string GetOrganDiagnosticDataXML(OrganDiagnosticData dd)
        {
            StringBuilder s = new StringBuilder();

            s.AppendLine("<ORGANDIAGNOSTIC>");
            s.AppendLine(string.Format("<DATE>{0}</DATE>", Encode(dd.Date.ToBinary().ToString())));
            s.AppendLine(string.Format("<ORGANID>{0}</ORGANID>", Encode(dd.OrganData.ID.ToString())));

            s.Append(GetMeasureGraphDataXML(dd.MeasureGraph));
            s.Append(GetPointListDataXML(dd.MeasurePointList));

            s.AppendLine("</ORGANDIAGNOSTIC>");

            return s.ToString();
        }

        /// <summary>
        /// POINTX and POINTY are written with the current culture's ToString, so the decimal
        /// separator can be a comma or a point; GetDouble accepts either on import.
        /// </summary>
        private static string GetLocalizationDataXML(LocalizationData l)
        {
            StringBuilder s = new StringBuilder();

            s.AppendLine("<LOCALIZATION>");

            s.AppendLine(string.Format("<APPOINTMENTID>{0}</APPOINTMENTID>", Encode(l.AppointmentID.ToString())));
            s.AppendLine(string.Format("<DATE>{0}</DATE>", Encode(l.Date.ToBinary().ToString())));
            s.AppendLine(string.Format("<ID>{0}</ID>", Encode(l.ID.ToString())));
            // The graph fragment already ends with a newline, so this adds a blank line. That is
            // harmless because XmlDocument drops whitespace-only text by default.
            s.AppendLine(string.Format("{0}", GetMeasureGraphDataXML(l.MeasureGraph)));
            s.AppendLine(string.Format("<ORGANID>{0}</ORGANID>", Encode(l.OrganID.ToString())));
            s.AppendLine(string.Format("<POINTX>{0}</POINTX>", Encode(l.PointX.ToString())));
            s.AppendLine(string.Format("<POINTY>{0}</POINTY>", Encode(l.PointY.ToString())));

            s.AppendLine("</LOCALIZATION>");

            return s.ToString();
        }

        private static string GetMetaTherapyDataXML(MetaTherapyData m)
        {
            StringBuilder s = new StringBuilder();

            s.AppendLine("<METATHERAPY>");
            s.AppendLine(string.Format("<APPOINTMENTID>{0}</APPOINTMENTID>", Encode(m.AppointmentID.ToString())));
            s.AppendLine(string.Format("<DATE>{0}</DATE>", Encode(m.Date.ToBinary().ToString())));
            s.AppendLine(string.Format("<ID>{0}</ID>", Encode(m.ID.ToString())));
            s.AppendLine(string.Format("<ORGANID>{0}</ORGANID>", Encode(m.OrganID.ToString())));

            s.Append(GetPointListDataXML(m.PointList));

            s.AppendLine("</METATHERAPY>");

            return s.ToString();
        }

        private static string GetDiacTherapyDataXML(DiacTherapyData d)
        {
            StringBuilder s = new StringBuilder();

            s.AppendLine("<DIACTHERAPY>");
            s.AppendLine(string.Format("<APPOINTMENTID>{0}</APPOINTMENTID>", Encode(d.AppointmentID.ToString())));
            s.AppendLine(string.Format("<DATE>{0}</DATE>", Encode(d.Date.ToBinary().ToString())));
            s.AppendLine(string.Format("<ID>{0}</ID>", Encode(d.ID.ToString())));
            s.AppendLine(string.Format("<ORGANID>{0}</ORGANID>", Encode(d.OrganID.ToString())));

            s.Append(GetPointListDataXML(d.PointList));

            s.AppendLine("</DIACTHERAPY>");

            return s.ToString();
        }

        /// <summary>
        /// PROCESSID is written as a Guid string and is required on import by
        /// LoadVegetoDataFromXML.
        /// </summary>
        private static string GetVegetoDataXML(VegetoData v)
        {
            StringBuilder s = new StringBuilder();

            s.AppendLine("<VEGETODATA>");
            s.AppendLine(string.Format("<APPOINTMENTID>{0}</APPOINTMENTID>", Encode(v.AppointmentID.ToString())));
            s.AppendLine(string.Format("<DATE>{0}</DATE>", Encode(v.Date.ToBinary().ToString())));
            s.AppendLine(string.Format("<ID>{0}</ID>", Encode(v.ID.ToString())));
            s.AppendLine(string.Format("<ORGANID>{0}</ORGANID>", Encode(v.OrganID.ToString())));
            s.AppendLine(string.Format("{0}", GetMeasureGraphDataXML(v.Graph)));
            s.Append(GetPointListDataXML(v.PointList));
            s.AppendLine(string.Format("<PROCESSID>{0}</PROCESSID>", Encode(v.ProcessID.ToString())));


            s.AppendLine("</VEGETODATA>");

            return s.ToString();
        }

        /// <summary>
        /// The open variant stores a free-text process name where VegetoData stores a process id.
        /// </summary>
        private static string GetVegetoDataOpenXML(VegetoOpenData v)
        {
            StringBuilder s = new StringBuilder();

            s.AppendLine("<VEGETODATAOPEN>");
            s.AppendLine(string.Format("<APPOINTMENTID>{0}</APPOINTMENTID>", Encode(v.AppointmentID.ToString())));
            s.AppendLine(string.Format("<DATE>{0}</DATE>", Encode(v.Date.ToBinary().ToString())));
            s.AppendLine(string.Format("<ID>{0}</ID>", Encode(v.ID.ToString())));
            s.AppendLine(string.Format("<ORGANID>{0}</ORGANID>", Encode(v.OrganID.ToString())));
            s.AppendLine(string.Format("{0}", GetMeasureGraphDataXML(v.Graph)));
            s.Append(GetPointListDataXML(v.PointList));
            s.AppendLine(string.Format("<PROCESSNAME>{0}</PROCESSNAME>", Encode(v.ProcessName.ToString())));


            s.AppendLine("</VEGETODATAOPEN>");

            return s.ToString();
        }

        /// <summary>
        /// The graph bytes are Base64-encoded once, without Encode, so importers pass MEASUREGRAPH
        /// text straight to Convert.FromBase64String and must not call Decode on it.
        /// </summary>
        private static string GetMeasureGraphDataXML(OrganMeasureGraph g)
        {
            StringBuilder s = new StringBuilder();

            Byte[] graphData = g.GetBytes();

            s.AppendLine(string.Format("<MEASUREGRAPH>{0}</MEASUREGRAPH>",
                                       Convert.ToBase64String(graphData)));

            return s.ToString();
        }

        /// <summary>
        /// Each POINT keeps its four fields as separate Encoded attributes; LoadPointListFromXML
        /// packs them back into one byte array.
        /// </summary>
        private static string GetPointListDataXML(List<OrganMeasurePoint> pl)
        {
            StringBuilder s = new StringBuilder();

            s.AppendLine
                ("<POINTLIST>");

            foreach (OrganMeasurePoint mp in pl)
                s.AppendLine(
                    string.Format("<POINT id=\"{0}\" left=\"{1}\" top=\"{2}\" value=\"{3}\"/>", Encode(mp.ID.ToString()),
                                  Encode(mp.Left.ToString()), Encode(mp.Top.ToString()), Encode(mp.Value.ToString()))
                    );

            s.AppendLine("</POINTLIST>");

            return s.ToString();
        }

        /// <summary>
        /// Reads only rows with deleteflag 0 for the appointment and writes one nodeName element
        /// per row. tableName is spliced into the SQL as a quoted identifier, and the callers pass
        /// only three fixed names. The appointment id is bound as a parameter.
        /// </summary>
        private static string GetFreqTherapyDataXML(Guid appId, string tableName, string nodeName)
        {
            StringBuilder s = new StringBuilder();

            using (FbConnection con = Db.UserDataConnection)
            {
                FbCommand cmd = con.CreateCommand();

                // The column order in this SELECT fixes the ordinals 0 to 5 used by the typed
                // getters below.
                cmd.CommandText = "SELECT \"freqID\", \"start\", \"end\", \"type\", \"time\", \"dispindex\" FROM \""
                                    + tableName +  "\""+
                    " WHERE \"appID\"=@appId AND \"deleteflag\"=0";
                cmd.Parameters.AddWithValue("@appId", appId);

                using (FbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        s.AppendLine("<" + nodeName+ ">");

                        s.AppendLine("<APPOINTMENTID>" + Encode(appId.ToString()) + "</APPOINTMENTID>");
                        s.AppendLine("<FREQID>" + Encode(r.GetGuid(0).ToString()) + "</FREQID>");
                        s.AppendLine("<START>" + Encode(r.GetInt32(1).ToString()) + "</START>");
                        s.AppendLine("<END>" + Encode(r.GetInt32(2).ToString()) + "</END>");
                        s.AppendLine("<TYPE>" + Encode(r.GetByte(3).ToString()) + "</TYPE>");
                        s.AppendLine("<TIME>" + Encode(r.GetInt32(4).ToString()) + "</TIME>");
                        s.AppendLine("<DISPINDEX>" + Encode(r.GetInt16(5).ToString()) + "</DISPINDEX>");

                        s.AppendLine("</" + nodeName+ ">");
                    }
                }
            }

            return s.ToString();
        }
        #endregion

        /// <summary>
        /// Child names are matched case-sensitively here, unlike the reader loops in Import. A
        /// missing field keeps its default (empty string, Sex.NotSet or DateTime.MinValue), and
        /// unknown children are ignored.
        /// </summary>
        private static void LoadPatientDataFromXML(XmlNode patNode)
        {
            // ищем нод "Пациент", извлекаем данные, формируем из них классы Patient, создаем запись в БД
            // ищем потомков в виде нодов "Прием" и для каждого извлекаем данные, формируем Appointment
            // ищем потомков в виде нодов "Данные сеанса" и для каждого формируем OrganData

            List<XmlNode> appList = new List<XmlNode>();
            // The file's patient id is used only for the final delete; the imported patient lives
            // under newId.
            Guid patId = new Guid(Decode(patNode.Attributes["id"].Value));

            string pFio = string.Empty;
            Sex pSex = Sex.NotSet;
            DateTime pBornDate = new DateTime();
            string pAddr = string.Empty;
            string pPhone = string.Empty;

            // сначала Patient

            for (int i = 0; i < patNode.ChildNodes.Count; i++)
            {
                if (patNode.ChildNodes[i].Name == "FAMILY")
                    pFio = Decode(patNode.ChildNodes[i].InnerText);
                if (patNode.ChildNodes[i].Name == "SEX")
                    pSex = Patient.SexFromByte(Convert.ToByte(Decode(patNode.ChildNodes[i].InnerText)));
                if (patNode.ChildNodes[i].Name == "BORNDATE")
                    pBornDate = DateTime.FromBinary(Convert.ToInt64(Decode(patNode.ChildNodes[i].InnerText)));
                if (patNode.ChildNodes[i].Name == "ADDRESS")
                    pAddr = Decode(patNode.ChildNodes[i].InnerText);
                if (patNode.ChildNodes[i].Name == "PHONE")
                    pPhone = Decode(patNode.ChildNodes[i].InnerText);
                if (patNode.ChildNodes[i].Name == "APPOINTMENT")
                    appList.Add(patNode.ChildNodes[i]);
            }
            // Patient.Create returns the key actually used, and appointments are attached to that
            // value rather than to the id read from the file.
            Guid newId = Patient.Create(pFio, pSex, pBornDate, pAddr, pPhone);

            // для каждого приема
            foreach (XmlNode aNode in appList)
                LoadAppointmentDataFromXML(newId, aNode);

            // The local copy (the file's id) is deleted only once the imported one is complete, so
            // a field or appointment that fails to parse leaves it in place.
            Patient.Delete(patId);
        }

        /// <summary>
        /// Stores the appointment and then its child records. The collect-then-create split lets
        /// each child be written only after the appointment row exists.
        /// </summary>
        private static void LoadAppointmentDataFromXML(Guid patID, XmlNode aNode)
        {
            Guid appId = new Guid(Decode(aNode.Attributes["id"].Value));

            // The file's id is still decoded and parsed above, so a malformed one throws, but the
            // appointment is stored under a fresh Guid. Child records get that Guid through aID
            // rather than from their own APPOINTMENTID elements.
            appId = Guid.NewGuid();

            List<Guid> complaints = new List<Guid>();
            List<XmlNode> noteNodes = new List<XmlNode>();
            string notes = string.Empty;
            DateTime appDate = new DateTime();

            // сначала сам прием
            for (int i = 0; i < aNode.ChildNodes.Count; i++)
            {
                // The owning patient comes from the patID argument, so the file's value is
                // ignored.
                if (aNode.ChildNodes[i].Name == "PATIENTID")
                    continue;
                if (aNode.ChildNodes[i].Name == "NOTES")
                    notes = Decode(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "DATE")
                    appDate = DateTime.FromBinary(Convert.ToInt64(Decode(aNode.ChildNodes[i].InnerText)));
                // Complaints are kept only as ids in the id attribute, and the attribute must
                // exist or this throws.
                if (aNode.ChildNodes[i].Name == "COMPLAINT")
                    complaints.Add(new Guid(Decode(aNode.ChildNodes[i].Attributes["id"].InnerText)));

                // в нодах "Органодиагностика" содержится запись о выбранном органе и данные его паспортизации
                if (aNode.ChildNodes[i].Name == "ORGANDIAGNOSTIC")
                    noteNodes.Add(aNode.ChildNodes[i]);
                if (aNode.ChildNodes[i].Name == "LOCALIZATION")
                    noteNodes.Add(aNode.ChildNodes[i]);
                if (aNode.ChildNodes[i].Name == "METATHERAPY")
                    noteNodes.Add(aNode.ChildNodes[i]);
                if (aNode.ChildNodes[i].Name == "DIACTHERAPY")
                    noteNodes.Add(aNode.ChildNodes[i]);
                if (aNode.ChildNodes[i].Name == "VEGETODATA")
                    noteNodes.Add(aNode.ChildNodes[i]);
                if (aNode.ChildNodes[i].Name == "VEGETODATAOPEN")
                    noteNodes.Add(aNode.ChildNodes[i]);
                if (aNode.ChildNodes[i].Name == "FREQTHERAPY")
                    noteNodes.Add(aNode.ChildNodes[i]);
                if (aNode.ChildNodes[i].Name == "FREQTHERAPYPERSONAL")
                    noteNodes.Add(aNode.ChildNodes[i]);
                if (aNode.ChildNodes[i].Name == "FREQTHERAPYPLAZMA")
                    noteNodes.Add(aNode.ChildNodes[i]);
            }

            // Because appId is freshly generated, the existence check inside CreateAppointment
            // finds no row and takes the INSERT branch.
            CreateAppointment(appId, patID, appDate, notes);
            Appointment a = new Appointment(appId);
            // Uses an Appointment built from the id just written, so CreateAppointment must run
            // first.
            a.SetComplaintList(complaints);
            
            // Child records are created in the order their nodes appeared in the file.
            for (int i = 0; i < noteNodes.Count; i++)
            {
                if (noteNodes[i].Name == "ORGANDIAGNOSTIC")
                    LoadOrganDiagnosticDataFromXML(appId, noteNodes[i]);
                if (noteNodes[i].Name == "LOCALIZATION")
                    LoadLocalizationFromXML(appId, noteNodes[i]);
                if (noteNodes[i].Name == "METATHERAPY")
                    LoadMetaTherapyFromXML(appId, noteNodes[i]);
                if (noteNodes[i].Name == "DIACTHERAPY")
                    LoadDiacTherapyFromXML(appId, noteNodes[i]);
                if (noteNodes[i].Name == "VEGETODATA")
                    LoadVegetoDataFromXML(appId, noteNodes[i]);
                if (noteNodes[i].Name == "VEGETODATAOPEN")
                    LoadVegetoDataOpenFromXML(appId, noteNodes[i]);
                if (noteNodes[i].Name == "FREQTHERAPY")
                    LoadFreqTherapyDataFromXML(appId, noteNodes[i], "therapy");
                if (noteNodes[i].Name == "FREQTHERAPYPERSONAL")
                    LoadFreqTherapyDataFromXML(appId, noteNodes[i], "therapy_personal");
                if (noteNodes[i].Name == "FREQTHERAPYPLAZMA")
                    LoadFreqTherapyDataFromXML(appId, noteNodes[i], "therapy_plazma");
            }
        }

        /// <summary>
        /// A missing ORGANID leaves odOrgID empty, and new Guid then throws FormatException. A
        /// missing MEASUREGRAPH or POINTLIST is passed on as null.
        /// </summary>
        private static void LoadOrganDiagnosticDataFromXML(Guid aID, XmlNode odNode)
        {
            DateTime odDate = new DateTime();
            string odOrgID = string.Empty;
            byte[] odGraph = null;
            byte[] odMeasure = null;

            for (int i = 0; i < odNode.ChildNodes.Count; i++)
            {
                if (odNode.ChildNodes[i].Name == "DATE")
                    odDate = DateTime.FromBinary(Convert.ToInt64(Decode(odNode.ChildNodes[i].InnerText)));
                if (odNode.ChildNodes[i].Name == "ORGANID")
                    odOrgID = Decode(odNode.ChildNodes[i].InnerText);
                if (odNode.ChildNodes[i].Name == "MEASUREGRAPH")
                    odGraph = Convert.FromBase64String(odNode.ChildNodes[i].InnerText);
                if (odNode.ChildNodes[i].Name == "POINTLIST")
                    odMeasure = LoadPointListFromXML(odNode.ChildNodes[i]);
            }

            Appointment.SetAppointmentDiagnosticData(aID, new Guid(odOrgID), odGraph, odMeasure, odDate);
        }

        /// <summary>
        /// The record is attached to aID, and APPOINTMENTID is skipped. Coordinates go through
        /// GetDouble to handle either decimal separator.
        /// </summary>
        private static void LoadLocalizationFromXML(Guid aID, XmlNode aNode)
        {
            DateTime aDate = new DateTime();
            string recordId = string.Empty;
            string aOrgID = string.Empty;
            byte[] aGraph = null;
            double aPX = 0;
            double aPY = 0;

            for (int i = 0; i < aNode.ChildNodes.Count; i++)
                {
                if (aNode.ChildNodes[i].Name == "APPOINTMENTID")
                    continue;
                if (aNode.ChildNodes[i].Name == "ID")
                    recordId = Guid.NewGuid().ToString();
                if (aNode.ChildNodes[i].Name == "DATE")
                    aDate = DateTime.FromBinary(Convert.ToInt64(Decode(aNode.ChildNodes[i].InnerText)));
                if (aNode.ChildNodes[i].Name == "ORGANID")
                    aOrgID = Decode(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "MEASUREGRAPH")
                    aGraph = Convert.FromBase64String(aNode.ChildNodes[i].InnerText);
                // For example, with a point as the current separator, "12,5" from a comma-culture
                // export becomes "12.5" and parses as 12.5.
                if (aNode.ChildNodes[i].Name == "POINTX")
                    aPX = GetDouble(Decode(aNode.ChildNodes[i].InnerText));
                if (aNode.ChildNodes[i].Name == "POINTY")
                    aPY = GetDouble(Decode(aNode.ChildNodes[i].InnerText));
            }

            LocalizationData.Create(aID, new Guid(aOrgID), aGraph, aPX, aPY, aDate);
        }

        /// <summary>
        /// Like LoadDiacTherapyFromXML, this stores only organ, date and packed point list under
        /// aID, and ORGANID is required.
        /// </summary>
        private static void LoadMetaTherapyFromXML(Guid aID, XmlNode aNode)
        {
            DateTime aDate = new DateTime();
            string recordId = string.Empty;
            string aOrgID = string.Empty;
            byte[] aPointList = null;

            for (int i = 0; i < aNode.ChildNodes.Count; i++)
            {
                if (aNode.ChildNodes[i].Name == "APPOINTMENTID")
                    continue;
                if (aNode.ChildNodes[i].Name == "ID")
                    recordId = Guid.NewGuid().ToString();
                if (aNode.ChildNodes[i].Name == "DATE")
                    aDate = DateTime.FromBinary(Convert.ToInt64(Decode(aNode.ChildNodes[i].InnerText)));
                if (aNode.ChildNodes[i].Name == "ORGANID")
                    aOrgID = Decode(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "POINTLIST")
                    aPointList = LoadPointListFromXML(aNode.ChildNodes[i]);
            }

            MetaTherapyData.Create(aID, new Guid(aOrgID), aPointList, aDate);
        }

        /// <summary>
        /// Same shape as LoadMetaTherapyFromXML but written through DiacTherapyData.Create.
        /// </summary>
        private static void LoadDiacTherapyFromXML(Guid aID, XmlNode aNode)
        {
            DateTime aDate = new DateTime();
            string recordId = string.Empty;
            string aOrgID = string.Empty;
            byte[] aPointList = null;

            for (int i = 0; i < aNode.ChildNodes.Count; i++)
            {
                if (aNode.ChildNodes[i].Name == "APPOINTMENTID")
                    continue;
                if (aNode.ChildNodes[i].Name == "ID")
                    recordId = Guid.NewGuid().ToString();
                if (aNode.ChildNodes[i].Name == "DATE")
                    aDate = DateTime.FromBinary(Convert.ToInt64(Decode(aNode.ChildNodes[i].InnerText)));
                if (aNode.ChildNodes[i].Name == "ORGANID")
                    aOrgID = Decode(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "POINTLIST")
                    aPointList = LoadPointListFromXML(aNode.ChildNodes[i]);
            }

            DiacTherapyData.Create(aID, new Guid(aOrgID), aPointList, aDate);
        }

        /// <summary>
        /// ORGANID and PROCESSID must both be present and parse as Guids, or the Create call below
        /// throws.
        /// </summary>
        private static void LoadVegetoDataFromXML(Guid aID, XmlNode aNode)
        {
            DateTime aDate = new DateTime();
            string recordId = string.Empty;
            string aOrgID = string.Empty;
            string aProcID = string.Empty;
            byte[] aGraph = null;
            byte[] aPointList = null;

            for (int i = 0; i < aNode.ChildNodes.Count; i++)
            {
                if (aNode.ChildNodes[i].Name == "APPOINTMENTID")
                    continue;
                if (aNode.ChildNodes[i].Name == "ID")
                    recordId = Guid.NewGuid().ToString();
                if (aNode.ChildNodes[i].Name == "DATE")
                    aDate = DateTime.FromBinary(Convert.ToInt64(Decode(aNode.ChildNodes[i].InnerText)));
                if (aNode.ChildNodes[i].Name == "ORGANID")
                    aOrgID = Decode(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "PROCESSID")
                    aProcID = Decode(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "MEASUREGRAPH")
                    aGraph = Convert.FromBase64String(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "POINTLIST")
                    aPointList = LoadPointListFromXML(aNode.ChildNodes[i]);
            }

            // VegetoData is the only record created with the regenerated id from the ID element.
            // If the node has no ID child, recordId stays empty and new Guid throws here.
            VegetoData.Create(new Guid(recordId), aID, new Guid(aOrgID), new Guid(aProcID), aDate, aGraph, aPointList);
        }

        /// <summary>
        /// PROCESSNAME is optional and stays empty when absent, but ORGANID is required.
        /// </summary>
        private static void LoadVegetoDataOpenFromXML(Guid aID, XmlNode aNode)
        {
            DateTime aDate = new DateTime();
            string recordId = string.Empty;
            string aOrgID = string.Empty;
            string aProcName = string.Empty;
            byte[] aGraph = null;
            byte[] aPointList = null;

            for (int i = 0; i < aNode.ChildNodes.Count; i++)
            {
                if (aNode.ChildNodes[i].Name == "APPOINTMENTID")
                    continue;
                if (aNode.ChildNodes[i].Name == "ID")
                    recordId = Guid.NewGuid().ToString();
                if (aNode.ChildNodes[i].Name == "DATE")
                    aDate = DateTime.FromBinary(Convert.ToInt64(Decode(aNode.ChildNodes[i].InnerText)));
                if (aNode.ChildNodes[i].Name == "ORGANID")
                    aOrgID = Decode(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "PROCESSNAME")
                    aProcName = Decode(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "MEASUREGRAPH")
                    aGraph = Convert.FromBase64String(aNode.ChildNodes[i].InnerText);
                if (aNode.ChildNodes[i].Name == "POINTLIST")
                    aPointList = LoadPointListFromXML(aNode.ChildNodes[i]);
            }

            VegetoOpenData.Create(aID, new Guid(aOrgID), aProcName, aDate, aGraph, aPointList);
        }

        /// <summary>
        /// Packs the POINT children into 36-byte records: a 16-byte Guid, left and top as 8-byte
        /// doubles, and value as a 4-byte int. For 3 points the array has 108 bytes, and the second
        /// point starts at offset 36. Every child must be an element with all four attributes;
        /// XmlDocument drops whitespace-only text by default, so the child count equals the POINT
        /// count.
        /// </summary>
        private static byte[] LoadPointListFromXML(XmlNode plistNode)
        {
            int offset = 0;
            int uidSize = Guid.Empty.ToByteArray().Length;
            // The record size is computed from Guid.ToByteArray's length (16) plus 8 + 8 + 4
            // bytes, giving 36 per point.
            byte[] result = new byte[plistNode.ChildNodes.Count * (uidSize + 8 + 8 + 4)];

            for (int i = 0; i < plistNode.ChildNodes.Count; i++)
            {
                string mpID = Decode(plistNode.ChildNodes[i].Attributes["id"].Value);
                string mpLeft = Decode(plistNode.ChildNodes[i].Attributes["left"].Value);
                string mpTop = Decode(plistNode.ChildNodes[i].Attributes["top"].Value);
                string mpValue = Decode(plistNode.ChildNodes[i].Attributes["value"].Value);

                // Guid.ToByteArray and BitConverter both use their own fixed layouts, and
                // BitConverter uses the machine's byte order.
                new Guid(mpID).ToByteArray().CopyTo(result, offset);
                offset += uidSize;
                BitConverter.GetBytes(GetDouble(mpLeft)).CopyTo(result, offset);
                offset += 8;
                BitConverter.GetBytes(GetDouble(mpTop)).CopyTo(result, offset);
                offset += 8;
                // The value text must be an integer, such as "3"; a fractional string throws
                // FormatException.
                BitConverter.GetBytes(Convert.ToInt32(mpValue)).CopyTo(result, offset);
                offset += 4;
            }
            return result;
        }
        
        /// <summary>
        /// Inserts one row into tableName for one FREQTHERAPY-family element, with deleteflag set
        /// to 0.
        /// </summary>
        private static void LoadFreqTherapyDataFromXML(Guid aID, XmlNode aNode, string tableName)
        {
            // An element with no children adds no row.
            if (aNode.ChildNodes.Count <= 0)
                return;

            Guid appId = Guid.Empty;
            Guid freqId = Guid.Empty;
            int start = 0;
            int end = 0;
            byte type = 0;
            int time = 0;
            int dispIndex = 0;

            for (int i = 0; i < aNode.ChildNodes.Count; i++)
            {
                // Links the row to the newly created appointment rather than the file's id.
                // Without an APPOINTMENTID child, appId stays Guid.Empty; Export always writes
                // one.
                if (aNode.ChildNodes[i].Name == "APPOINTMENTID")
                    appId = aID;

                if (aNode.ChildNodes[i].Name == "FREQID")
                    freqId = new Guid(Decode(aNode.ChildNodes[i].InnerText));

                if (aNode.ChildNodes[i].Name == "START")
                    start = Convert.ToInt32(Decode(aNode.ChildNodes[i].InnerText));

                if (aNode.ChildNodes[i].Name == "END")
                    end = Convert.ToInt32(Decode(aNode.ChildNodes[i].InnerText));

                if (aNode.ChildNodes[i].Name == "TYPE")
                    type = Convert.ToByte(Decode(aNode.ChildNodes[i].InnerText));

                if (aNode.ChildNodes[i].Name == "TIME")
                    time = Convert.ToInt32(Decode(aNode.ChildNodes[i].InnerText));

                // Export wrote this value from a smallint column, so it fits in the int parameter.
                if (aNode.ChildNodes[i].Name == "DISPINDEX")
                    dispIndex = Convert.ToInt32(Decode(aNode.ChildNodes[i].InnerText));
            }

            using (FbConnection con = Db.UserDataConnection)
            {
                FbCommand cmd = con.CreateCommand();
                // The table name is concatenated rather than bound; only the three fixed names
                // from LoadAppointmentDataFromXML reach here.
                cmd.CommandText = "INSERT INTO \"" + tableName + "\""+
                    " (\"appID\", \"freqID\", \"start\", \"end\", \"type\", \"time\", \"deleteflag\", \"dispindex\")"+
                    " VALUES (@aId, @fId, @start, @end, @type, @time, 0, @dispindex)";

                cmd.Parameters.AddWithValue("@aId", appId);
                cmd.Parameters.AddWithValue("@fId", freqId);
                cmd.Parameters.AddWithValue("@start", start);
                cmd.Parameters.AddWithValue("@end", end);
                cmd.Parameters.AddWithValue("@type", type);
                cmd.Parameters.AddWithValue("@time", time);
                cmd.Parameters.AddWithValue("@dispindex", dispIndex);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Replaces both comma and point with the current culture's currency decimal separator
        /// before parsing, so either form works. The input must not contain digit grouping;
        /// double.ToString writes none.
        /// </summary>
        private static double GetDouble(string val)
        {
            string decSep = NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator;

            return Convert.ToDouble(val.Replace(",", decSep).Replace(".", decSep));
        }

        /// <summary>
        /// Opens its own connection, separate from the caller's, just for the count.
        /// </summary>
        private static bool AppointmentExist(Guid appointmentID)
        {
            using (FbConnection con = Db.UserDataConnection)
            {
                FbCommand cmd = con.CreateCommand();
                cmd.CommandText = "SELECT count(*) FROM \"Appointment\" WHERE \"id\"=@id";
                cmd.Parameters.AddWithValue("@id", appointmentID);

                // Firebird returns count as Int64 (BIGINT), so the value is converted rather than
                // unboxed.
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Updates the row if the id already exists and inserts it otherwise. Both statements bind
        /// the same four parameters, so the parameter list below serves either one.
        /// </summary>
        private static void CreateAppointment(Guid id, Guid patID, DateTime date, string notes)
        {
            using (FbConnection con = Db.UserDataConnection)
            {
                FbCommand cmd = con.CreateCommand();

                cmd.CommandText = AppointmentExist(id)
                                      ? "UPDATE \"Appointment\" SET \"patientID\" = @patID, \"notes\" = @notes, \"date\" = @date WHERE \"id\" = @id"
                                      : "INSERT INTO \"Appointment\" (\"id\", \"patientID\", \"notes\", \"date\") VALUES (@id, @patID, @notes, @date)";

                cmd.Parameters.AddWithValue("@id", id);
                cmd.Parameters.AddWithValue("@patID", patID);
                cmd.Parameters.AddWithValue("@notes", notes);
                cmd.Parameters.AddWithValue("@date", date);

                cmd.ExecuteNonQuery();
            }
        }
    }
}
