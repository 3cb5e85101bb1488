<%@ WebService Language="C#" Class="TELVIRIX.Server.TELVIRIXService, Enterprise" %>
