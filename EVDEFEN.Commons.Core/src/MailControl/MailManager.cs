/*
 * Sends notification e-mails over SMTP and reports each outcome through a bool result plus an out
 * error string. Every public method follows the same path: reject a null or empty recipient,
 * create a fresh SmtpClient, set host and credentials, build a message from a fixed sender, fill
 * subject and body, then send. Device alerts (error, MP and toner) get their body from the private
 * GenerateHtml table builder. The client-off notice builds its own short HTML, and the test and
 * server-alert methods use fixed or caller text. No state is shared between calls, so the methods
 * can be called in any order.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace EVDEFEN.Commons.Core.MailControl
{
    public class MailManager
    {
        #region [Constantes]

        #endregion

        #region [Construtores]

        public MailManager()
        { }

        #endregion

        #region [Metodos Públicos]

        #region [SendMail_Error]

        /// <summary>
        /// Sends a device error alert. The caller's errorDescription fills the Status row, while
        /// the fixed local erroDescription, spelled one letter shorter, fills the Ação row;
        /// swapping them swaps those rows.
        /// </summary>
        public bool SendMail_Error(string toDestMail, string modelName, string ip, string serial,
           string subClientName, string placeName, string errorDescription, out string error)
        {
            // A null or empty address returns false with a fixed message before any client is
            // built; a whitespace-only address passes this check and fails later in MailAddress.
            if (string.IsNullOrEmpty(toDestMail))
            {
                error = "E-mail em branco...";
                return false;
            }
            bool result = false;
            // error is an out parameter, so it is assigned on every path; it stays empty only when
            // the send succeeds.
            error = string.Empty;
            // The using block disposes the client whether sending succeeds or throws.
            using (SmtpClient client = new SmtpClient())
            {
                // The outer try catches failures while the message is being built, such as a
                // malformed recipient that makes MailAddress throw.
                try
                {
                    //Host do smtp
                    client.Host = "smtp.mailhost.example";
                    //Credenciais do smtp
                    client.Credentials = new NetworkCredential("system@mailhost.example", "SMTP_PASSWORD_PLACEHOLDER");
                    //Remetente da mensagem
                    MailAddress remetenteEmail = new MailAddress("system@mailhost.example", "Sistema MFPManager");
                    //Destinatário da mensagem
                    MailAddress destinatarioEmail = new MailAddress(toDestMail);
                    //Monta a mensagem com os dados acima
                    MailMessage message = new MailMessage(remetenteEmail, destinatarioEmail);
                    //Permite que a mensagem seja em HTML
                    message.IsBodyHtml = true;
                    // The subject is plain text, not HTML, so subClientName is appended without
                    // encoding.
                    message.Subject = "Status de Erro - " + subClientName;

                    string erroDescription = "Equipamento com erro";

                    // GenerateHtml takes nine positional strings of the same type, so only the
                    // argument order decides which row each value lands in. Here the item is
                    // "Erro", and the time comes from Core.Instance.Time applied to the local
                    // clock.
                    message.Body = this.GenerateHtml(placeName, subClientName, erroDescription,
                                    errorDescription, modelName, ip, "Erro", serial,
                                        Core.Instance.Time.GetStringFromTimeToUser(DateTime.Now));

                    // The inner try keeps sending failures (server unreachable, authentication,
                    // rejected recipient) apart from construction errors. Both report
                    // ex.ToString(), which includes the exception type and stack trace.
                    try
                    {
                        client.Send(message);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        error = ex.ToString();
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    // Reached when building an address or message throws, for example on an
                    // address without "@"; nothing is sent in that case.
                    error = ex.ToString();
                    result = false;
                }
            }
            // true only when Send returned without throwing, which means the server accepted the
            // message, not that it was delivered.
            return result;
        }

        #endregion

        #region [SendMail_MP]

        /// <summary>
        /// Sends a maintenance notice for a device. Unlike the other device alerts, both the Ação
        /// and Status texts are fixed, and only the device fields and client name vary.
        /// </summary>
        public bool SendMail_MP(string toDestMail, string modelName, string ip, string serial,
           string clienteName, string placeName, out string error)
        {
            if (string.IsNullOrEmpty(toDestMail))
            {
                error = "E-mail em branco...";
                return false;
            }
            bool result = false;
            error = string.Empty;
            using (SmtpClient client = new SmtpClient())
            {
                try
                {
                    //Host do smtp
                    client.Host = "smtp.mailhost.example";
                    //Credenciais do smtp
                    client.Credentials = new NetworkCredential("system@mailhost.example", "SMTP_PASSWORD_PLACEHOLDER");
                    //Remetente da mensagem
                    MailAddress remetenteEmail = new MailAddress("system@mailhost.example", "Sistema MFPManager");
                    //Destinatário da mensagem
                    MailAddress destinatarioEmail = new MailAddress(toDestMail);
                    //Monta a mensagem com os dados acima
                    MailMessage message = new MailMessage(remetenteEmail, destinatarioEmail);
                    //Permite que a mensagem seja em HTML
                    message.IsBodyHtml = true;
                    // clienteName goes into both the subject and the client cell of the table.
                    message.Subject = "Status de MP - " + clienteName;

                    string erroDescriptionHeader = "Enviar peças para manutenção";
                    string erroDescription = "Atingiu o período de manutenção";

                    // By argument order, erroDescriptionHeader fills the Ação row and
                    // erroDescription fills the Status row; the item label is a fixed string.
                    message.Body = this.GenerateHtml(placeName, clienteName, erroDescriptionHeader,
                                    erroDescription, modelName, ip, "Zenvirex de manutenção", serial,
                                        Core.Instance.Time.GetStringFromTimeToUser(DateTime.Now));

                    try
                    {
                        client.Send(message);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        error = ex.ToString();
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region [SendMail_Toner]

        /// <summary>
        /// Sends a toner alert whose wording depends on porcento: below 1 the toner is reported as
        /// finished, otherwise as low with the percentage shown.
        /// </summary>
        public bool SendMail_Toner(string toDestMail, string modelName, string ip, string serial,
            string tonerName, int porcento, string subClientName, string placeName, out string error)
        {
            if (string.IsNullOrEmpty(toDestMail))
            {
                error = "E-mail em branco...";
                return false;
            }
            bool result = false;
            error = string.Empty;
            using (SmtpClient client = new SmtpClient())
            {
                try
                {
                    //Host do smtp
                    client.Host = "smtp.mailhost.example";
                    //Credenciais do smtp
                    client.Credentials = new NetworkCredential("system@mailhost.example", "SMTP_PASSWORD_PLACEHOLDER");
                    string status = string.Empty;
                    // status is read only in the else branch below; any porcento of 1 or more,
                    // even 100, is reported as "baixo".
                    if (porcento < 1)
                        status = "vazio";
                    else
                        status = "baixo";
                    //Remetente da mensagem
                    MailAddress remetenteEmail = new MailAddress("system@mailhost.example", "Sistema MFPManager");
                    //Destinatário da mensagem
                    MailAddress destinatarioEmail = new MailAddress(toDestMail);
                    //Monta a mensagem com os dados acima
                    MailMessage message = new MailMessage(remetenteEmail, destinatarioEmail);
                    //Permite que a mensagem seja em HTML
                    message.IsBodyHtml = true;
                    message.Subject = "Status de Toner - " + subClientName;
                    // A zero or negative porcento, for example 0 for toner "Preto", gives the
                    // Status "Toner Preto acabou" and an action asking to check whether toner was
                    // ordered.
                    if (porcento < 1)
                    {
                        message.Body = this.GenerateHtml(placeName, subClientName, "Revisar se foi efetuado o pedido de toner",
                                            "Toner " + tonerName + " acabou", modelName,
                                                    ip, "Toner " + tonerName, serial,
                                                        Core.Instance.Time.GetStringFromTimeToUser(DateTime.Now));
                    }
                    else
                    {
                        // For porcento 15 and toner "Preto" the Status row reads "Toner Preto esta
                        // baixo (15%)" and the action asks for toner.
                        message.Body = this.GenerateHtml(placeName, subClientName, "Solicitar toner",
                                            "Toner " + tonerName + " esta " + status + " (" + porcento.ToString() + "%)", 
                                                modelName, ip, "Toner " + tonerName, serial,
                                                    Core.Instance.Time.GetStringFromTimeToUser(DateTime.Now));
                    }
                    // Both branches set message.Body, so sending works the same in either case.
                    try
                    {
                        client.Send(message);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        error = ex.ToString();
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region [SendMail_Client]

        /// <summary>
        /// Envia email informando que o sistema está sem receber nenhum print do cliente em um determinado
        /// tempo determinado pelo mfpm.
        /// </summary>
        public bool SendMail_ClientOff(string toDestMail, string userName,
            string subClientName, int systemConfiguredDays, int passedDays, out string error)
        {
            // Sends a notice that a client has sent no data within the configured number of days;
            // there are no device fields, so GenerateHtml is not used.
            if (string.IsNullOrEmpty(toDestMail))
            {
                error = "E-mail em branco...";
                return false;
            }
            bool result = false;
            error = string.Empty;
            using (SmtpClient client = new SmtpClient())
            {
                try
                {
                    //Host do smtp
                    client.Host = "smtp.mailhost.example";
                    //Credenciais do smtp
                    client.Credentials = new NetworkCredential("system@mailhost.example", "SMTP_PASSWORD_PLACEHOLDER");
                    //Remetente da mensagem
                    MailAddress remetenteEmail = new MailAddress("system@mailhost.example", "Sistema MFPManager");
                    //Destinatário da mensagem
                    MailAddress destinatarioEmail = new MailAddress(toDestMail);
                    //Monta a mensagem com os dados acima
                    MailMessage message = new MailMessage(remetenteEmail, destinatarioEmail);
                    //Permite que a mensagem seja em HTML
                    message.IsBodyHtml = true;

                    message.Subject = "Cliente não enviando dados - " + subClientName;


                    // The body is a short HTML greeting plus one sentence, built line by line.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("<HTML>");
                    sb.AppendLine("<BODY lang=\"PT-BR\">");
                    // userName and subClientName are encoded because they go straight into markup;
                    // a name like "A&B" would otherwise start an HTML entity.
                    sb.AppendLine("Prezado " + WebUtility.HtmlEncode(userName) + ".");
                    sb.AppendLine("<br>");
                    sb.AppendLine("<br>");
                    // With systemConfiguredDays 3 and passedDays 5 the sentence ends "em 3 dia(s)
                    // ou mais (fazem 5 dias), favor verificar."; the ints need no encoding.
                    sb.AppendLine("O sistema não está recebendo nenhum dado do cliente " + WebUtility.HtmlEncode(subClientName) + " em " +
                                    systemConfiguredDays + " dia(s) ou mais (fazem " + passedDays + " dias), favor verificar.");
                    sb.AppendLine("<br>");
                    sb.AppendLine("<br>");
                    sb.AppendLine("</BODY>");
                    sb.AppendLine("</HTML>");

                    message.Body = sb.ToString();

                    try
                    {
                        client.Send(message);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        error = ex.ToString();
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region [Generate E-Mail]

        /// <summary>
        /// Builds the device alert body as a two-column table. A header row holds a fixed title and
        /// the client name spanning two rows, then comes a blank spacer row. Next come labelled
        /// rows Item, Unidade, Série, Modelo, IP, Data, Status and Ação holding item, placeName,
        /// serial, modelName, ipAddress, time, description and action, and finally a footer line.
        /// The layout and inline styles are fixed; only the nine values change.
        /// </summary>
        private string GenerateHtml(string placeName, string client, string action, string description, string modelName,
                                   string ipAddress, string item, string serial, string time)
        {
            // Every value is HTML-encoded before any markup is built, so characters like "<", "&"
            // or quotes in device or client data show as text instead of changing the table. Any
            // new parameter needs the same treatment.
            placeName = WebUtility.HtmlEncode(placeName);
            client = WebUtility.HtmlEncode(client);
            action = WebUtility.HtmlEncode(action);
            description = WebUtility.HtmlEncode(description);
            modelName = WebUtility.HtmlEncode(modelName);
            ipAddress = WebUtility.HtmlEncode(ipAddress);
            item = WebUtility.HtmlEncode(item);
            serial = WebUtility.HtmlEncode(serial);
            time = WebUtility.HtmlEncode(time);

            StringBuilder html = new StringBuilder();
            html.AppendLine("<HTML>");
            html.AppendLine("<BODY lang=\"PT-BR\">");
            html.AppendLine("<TABLE>");
            html.AppendLine("<TR>");
            html.AppendLine("<TD>");
            // Styles are written inline: style attributes use single quotes and hold double-quoted
            // font names. Keep that quoting when editing, or the attribute ends early.
            html.AppendLine("<TABLE class=\"MsoNormalTable\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"491\" style='margin-left:2.75pt;border-collapse:collapse'>");
            html.AppendLine("<TR style='height:35.25pt'>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='background:white;");
            html.AppendLine("padding:0cm 3.5pt 0cm 3.5pt;height:35.25pt'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><B><SPAN style='font-size:28.0pt;font-family:\"Verdana\",\"sans-serif\";color:red'>MFPM</SPAN></B></P>");
            html.AppendLine("</TD>");
            // rowspan 2 lets the client cell cover both the title row and the spacer row below it.
            html.AppendLine("<TD nowrap rowspan=\"2\" valign=\"middle\" style='width:272.0pt;border-top:");
            html.AppendLine("solid windowtext 1.0pt;border-left:solid windowtext 1.0pt;border-bottom:none;");
            html.AppendLine("border-right:solid black 1.0pt;background:#D8D8D8;padding:0cm 3.5pt 0cm 3.5pt;");
            html.AppendLine("height:35.25pt'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><SPAN style='font-size:14.0pt;font-family:\"Arial\",\"sans-serif\";color:black'>" + client + "</SPAN></P>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("<TR style='height:12.75pt'>");
            html.AppendLine("<TD valign=\"middle\" style='width:96.0pt;background:white;padding:");
            html.AppendLine("0cm 3.5pt 0cm 3.5pt;height:12.75pt'>");
            // Empty spacer cell under the title; the client cell alone fills the right side of
            // these two rows.
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'></P>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("<TR style='height:27.75pt'>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:96.0pt;border:solid windowtext 1.0pt;");
            html.AppendLine("background:#D8D8D8;padding:0cm 3.5pt 0cm 3.5pt;height:27.75pt'>");
            html.AppendLine("<P class=\"MsoNormal\"><B><SPAN style='font-size:10.0pt;font-family:\"Arial\",\"sans-serif\";");
            html.AppendLine("color:black'>Item</SPAN></B></P>");
            html.AppendLine("</TD>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:272.0pt;border:solid windowtext 1.0pt;");
            html.AppendLine("border-left:none;background:white;'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><SPAN style='font-size:12.0pt;font-family:\"Arial\",\"sans-serif\";color:black'>" + item + "</SPAN></P>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("<TR style='height:27.75pt'>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:96.0pt;border:solid windowtext 1.0pt;");
            html.AppendLine("border-top:none;background:#D8D8D8;padding:0cm 3.5pt 0cm 3.5pt;height:27.75pt'>");
            html.AppendLine("<P class=\"MsoNormal\"><B><SPAN style='font-size:10.0pt;font-family:\"Arial\",\"sans-serif\";");
            html.AppendLine("color:black'>Unidade</SPAN></B></P>");
            html.AppendLine("</TD>");
            html.AppendLine("<TD width=\"363\" nowrap valign=\"middle\" style='width:272.0pt;border-top:none;");
            html.AppendLine("border-left:none;border-bottom:solid windowtext 1.0pt;border-right:solid windowtext 1.0pt;");
            html.AppendLine("background:white;'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><SPAN style='font-size:12.0pt;font-family:\"Arial\",\"sans-serif\";color:black'>" + placeName + "</SPAN></P>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("<TR style='height:27.75pt'>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:96.0pt;border:solid windowtext 1.0pt;");
            html.AppendLine("border-top:none;background:#D8D8D8;padding:0cm 3.5pt 0cm 3.5pt;height:27.75pt'>");
            html.AppendLine("<P class=\"MsoNormal\"><B><SPAN style='font-size:10.0pt;font-family:\"Arial\",\"sans-serif\";");
            html.AppendLine("color:black'>Série</SPAN></B></P>");
            html.AppendLine("</TD>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:272.0pt;border-top:none;");
            html.AppendLine("border-left:none;border-bottom:solid windowtext 1.0pt;border-right:solid windowtext 1.0pt;");
            html.AppendLine("background:white;'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><SPAN style='font-size:12.0pt;font-family:\"Arial\",\"sans-serif\";color:black'>" + serial + "</SPAN></P>");
            html.AppendLine("</TD>");
            html.Append("</TR>");
            html.AppendLine("<TR style='height:27.75pt'>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:96.0pt;border:solid windowtext 1.0pt;");
            html.AppendLine("border-top:none;background:#D8D8D8;padding:0cm 3.5pt 0cm 3.5pt;height:27.75pt'>");
            html.AppendLine("<P class=\"MsoNormal\"><B><SPAN style='font-size:10.0pt;font-family:\"Arial\",\"sans-serif\";");
            html.AppendLine("color:black'>Modelo</SPAN></B></P>");
            html.AppendLine("</TD>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:272.0pt;border-top:none;");
            html.AppendLine("border-left:none;border-bottom:solid windowtext 1.0pt;border-right:solid windowtext 1.0pt;");
            html.AppendLine("background:white;'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><SPAN style='font-size:12.0pt;font-family:\"Arial\",\"sans-serif\";color:black'>" + modelName + "</SPAN></P>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("<TR style='height:27.75pt'>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:96.0pt;border:solid windowtext 1.0pt;");
            html.AppendLine("border-top:none;background:#D8D8D8;padding:0cm 3.5pt 0cm 3.5pt;height:27.75pt'>");
            html.AppendLine("<P class=\"MsoNormal\"><B><SPAN style='font-size:10.0pt;font-family:\"Arial\",\"sans-serif\";");
            html.AppendLine("color:black'>IP</SPAN></B></P>");
            html.AppendLine("</TD>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:272.0pt;border-top:none;");
            html.AppendLine("border-left:none;border-bottom:solid windowtext 1.0pt;border-right:solid windowtext 1.0pt;");
            html.AppendLine("background:white;'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><SPAN style='font-size:12.0pt;font-family:\"Arial\",\"sans-serif\";color:black'>" + ipAddress + "</SPAN></P>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("<TR style='height:27.75pt'>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:96.0pt;border:solid windowtext 1.0pt;");
            html.AppendLine("border-top:none;background:#D8D8D8;padding:0cm 3.5pt 0cm 3.5pt;height:27.75pt'>");
            html.AppendLine("<P class=\"MsoNormal\"><B><SPAN style='font-size:10.0pt;font-family:\"Arial\",\"sans-serif\";");
            html.AppendLine("color:black'>Data</SPAN></B></P>");
            html.AppendLine("</TD>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:272.0pt;border-top:none;");
            html.AppendLine("border-left:none;border-bottom:solid windowtext 1.0pt;border-right:solid black 1.0pt;");
            html.AppendLine("background:white;'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><SPAN style='font-size:12.0pt;font-family:\"Arial\",\"sans-serif\";color:black'>" + time + "</SPAN></P>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("<TR style='height:27.75pt'>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:96.0pt;border:solid windowtext 1.0pt;");
            html.AppendLine("border-top:none;background:#D8D8D8;padding:0cm 3.5pt 0cm 3.5pt;height:27.75pt'>");
            html.AppendLine("<P class=\"MsoNormal\"><B><SPAN style='font-size:10.0pt;font-family:\"Arial\",\"sans-serif\";");
            html.AppendLine("color:black'>Status</SPAN></B></P>");
            html.AppendLine("</TD>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:272.0pt;border-top:none;");
            html.AppendLine("border-left:none;border-bottom:solid windowtext 1.0pt;border-right:solid windowtext 1.0pt;");
            html.AppendLine("background:white;'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><SPAN style='font-size:12.0pt;font-family:\"Arial\",\"sans-serif\";color:black'>" + description + "</SPAN></P>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("<TR style='height:27.75pt'>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:96.0pt;border:solid windowtext 1.0pt;");
            html.AppendLine("border-top:none;background:#D8D8D8;padding:0cm 3.5pt 0cm 3.5pt;height:27.75pt'>");
            html.AppendLine("<P class=\"MsoNormal\"><B><SPAN style='font-size:10.0pt;font-family:\"Arial\",\"sans-serif\";");
            html.AppendLine("color:black'>Ação</SPAN></B></P>");
            html.AppendLine("</TD>");
            html.AppendLine("<TD nowrap valign=\"middle\" style='width:272.0pt;border-top:none;");
            html.AppendLine("border-left:none;border-bottom:solid windowtext 1.0pt;border-right:solid windowtext 1.0pt;");
            html.AppendLine("background:white;'>");
            html.AppendLine("<P class=\"MsoNormal\" align=\"center\" style='text-align:center'><SPAN style='font-size:12.0pt;font-family:\"Arial\",\"sans-serif\";color:black'>" + action + "</SPAN></P>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("</TABLE>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("<TR>");
            // Footer row of the outer table, below the inner one, with a fixed sentence in small
            // italic Verdana.
            html.AppendLine("<TD align=\"center\" valign=\"middle\"><FONT face=\"Verdana\" size=\"1\" color=\"#000000\"><EM>Enviado pelo sistema MFPMANAGER</EM></FONT>");
            html.AppendLine("</TD>");
            html.AppendLine("</TR>");
            html.AppendLine("</TABLE>");
            html.AppendLine("</DIV>");
            html.AppendLine("</BODY>");
            html.AppendLine("</HTML>");
            return html.ToString();
        }

        #endregion

        #region [SendMail_FranshiseTest]

        /// <summary>
        /// Teste de lembrete de geração de faturas
        /// </summary>
        public bool SendMail_FranshiseTest(string toDestMail, out string error)
        {
            // Sends a fixed subject and a one-sentence body with no caller data, so the result
            // depends only on the recipient address, the SMTP settings and the server.
            if (string.IsNullOrEmpty(toDestMail))
            {
                error = "E-mail em branco...";
                return false;
            }
            bool result = false;
            error = string.Empty;
            using (SmtpClient client = new SmtpClient())
            {
                try
                {
                    //Host do smtp
                    client.Host = "smtp.mailhost.example";
                    //Credenciais do smtp
                    client.Credentials = new NetworkCredential("system@mailhost.example", "SMTP_PASSWORD_PLACEHOLDER");
                    //Remetente da mensagem
                    MailAddress remetenteEmail = new MailAddress("system@mailhost.example", "Sistema MFPManager");
                    //Destinatário da mensagem
                    MailAddress destinatarioEmail = new MailAddress(toDestMail);
                    //Monta a mensagem com os dados acima
                    MailMessage message = new MailMessage(remetenteEmail, destinatarioEmail);
                    //Permite que a mensagem seja em HTML
                    message.IsBodyHtml = true;
                    message.Subject = "Teste de lembrete de geração de faturas";
                    // Plain text with no tags, although IsBodyHtml is set.
                    message.Body = "Teste bem sucedido.";
                    try
                    {
                        client.Send(message);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        error = ex.ToString();
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #region [SendMail_ServerAlert]

        /// <summary>
        /// Envia um alerta do servidor por e-mail
        /// </summary>
        public bool SendMail_ServerAlert(string subject, string message, string toDestMail, out string error )
        {
            // The parameter order differs from the other senders: subject and message come first
            // and the recipient third. The sender display name also differs from the one the
            // device alerts use.
            if (string.IsNullOrEmpty(toDestMail))
            {
                error = "E-mail em branco...";
                return false;
            }
            bool result = false;
            error = string.Empty;
            using (SmtpClient client = new SmtpClient())
            {
                try
                {
                    //Host do smtp
                    client.Host = "smtp.mailhost.example";
                    //Credenciais do smtp
                    client.Credentials = new NetworkCredential("system@mailhost.example", "SMTP_PASSWORD_PLACEHOLDER");
                    //Remetente da mensagem
                    MailAddress remetenteEmail = new MailAddress("system@mailhost.example", "Servidor MFPManager");
                    //Destinatário da mensagem
                    MailAddress destinatarioEmail = new MailAddress(toDestMail);
                    //Monta a mensagem com os dados acima
                    MailMessage email = new MailMessage(remetenteEmail, destinatarioEmail);
                    //Permite que a mensagem seja em HTML
                    email.IsBodyHtml = true;
                    // subject and message go out unchanged, with message as an unencoded HTML
                    // body, so callers must escape any text that should not be read as markup. The
                    // mail object is named email because the parameter message already holds the
                    // body text.
                    email.Subject = subject;
                    email.Body = message;
                    try
                    {
                        client.Send(email);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        error = ex.ToString();
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    result = false;
                }
            }
            return result;
        }

        #endregion

        #endregion
    }
}
