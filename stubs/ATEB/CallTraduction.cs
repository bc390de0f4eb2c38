// Sustituto del traductor EDI de ATEB (ATEB.Traductor.CallTraduction), que no se tiene aquí.
// Solo lleva lo que llama el código de WMS; no traduce: RunTraduction responde false con el motivo en Error.
namespace ATEB.Traductor
{
    public class CallTraduction
    {
        public string FileNameResponse { get; set; }

        public string MapsPath { get; set; }

        public string Error { get; set; }

        public bool RunTraduction(string emisor, string receptor, string documento, string archivo)
        {
            Error = "El traductor EDI de ATEB no está disponible; no se tradujo el documento " + documento + ".";
            return false;
        }
    }
}
