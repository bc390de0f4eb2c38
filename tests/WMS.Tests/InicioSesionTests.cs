/*
 * Exercises the login page of the FH_LORRENIA database through Navegador. It covers a missing Per
 * parameter, the rendered form, users with one and two roles, a wrong password and password
 * recovery by mail. Success is read from Redireccion, since the client follows no redirects, and
 * failures from alert scripts in the HTML.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace WMS.Tests
{
    public class InicioSesionTests
    {
        private const string Pagina = "MELVIFEN_InicioSesionEs.aspx?Per=FH_LORRENIA";

        private static Navegador Entra(string alias, string contrasena)
        {
            var navegador = new Navegador();
            navegador.Abre(Pagina);
            navegador.Envia("imgEntrar", new Dictionary<string, string> { { "txtAlias", alias }, { "txtPassword", contrasena } });
            return navegador;
        }

        [Fact]
        public void SinCuentaMuestraElMensajeYConCuentaElFormulario()
        {
            var navegador = new Navegador();
            // Without the Per query parameter the page shows a message instead of the login form.
            Assert.Contains("No ha indicado una base de datos para conectarse a WMS.", navegador.Abre("MELVIFEN_InicioSesionEs.aspx"));

            var html = navegador.Abre(Pagina);
            Assert.DoesNotContain("alert(", html);
            foreach (var campo in new[] { "txtAlias", "txtPassword", "ddl_ID_Roll", "imgEntrar", "txtPws", "imgRecupera" })
                Assert.Contains("name=\"" + campo + "\"", html);
        }

        [Fact]
        public void UnUsuarioDeUnRolEntraAlInicio()
        {
            var navegador = Entra("clasificador", "clas45");
            // The target's last segment begins with the start page and user, and perm carries role
            // 45.
            Assert.StartsWith("MELVIFEN_InicioWMS.aspx?Usuario=Clara", navegador.Redireccion.Split('/').Last());
            Assert.EndsWith("&perm=45", navegador.Redireccion);
        }

        [Fact]
        public void UnUsuarioDeDosRolesEligeUnoYEntra()
        {
            var navegador = Entra("supervisor", "super5");
            // A two-role user is not redirected; the page shows the role list by script instead.
            Assert.Null(navegador.Redireccion);
            Assert.Contains("$('.divRol').show('slow');", navegador.Html);
            Assert.Contains("<option value=\"46\">Verificador</option>", navegador.Html);

            // Choosing role 46 posts the list back by __doPostBack, which then redirects with that
            // role.
            navegador.Envia("ddl_ID_Roll", new Dictionary<string, string> { { "ddl_ID_Roll", "46" } }, evento: true);
            Assert.EndsWith("&perm=46", navegador.Redireccion);
        }

        [Fact]
        public void ContrasenaIncorrectaMuestraElMensaje()
        {
            var navegador = Entra("clasificador", "otra");
            Assert.Null(navegador.Redireccion);
            Assert.Contains("alert('Usuario Incorrecto.')", navegador.Html);
        }

        [Fact]
        public void RecuperarLaContrasenaEnviaUnCorreoYUnCorreoMalFormadoMuestraElMensaje()
        {
            // The mails are counted first so that EsperaNuevo can wait for one more.
            var antes = Buzon.Cuenta();
            var navegador = new Navegador();
            navegador.Abre(Pagina);

            // A malformed address is rejected with a message.
            navegador.Envia("imgRecupera", new Dictionary<string, string> { { "txtPws", "correo-mal" } });
            Assert.Contains("Por favor, especifíca una dirección de correo válida", navegador.Html);

            navegador.Envia("imgRecupera", new Dictionary<string, string> { { "txtPws", "verificador@lorrenia.test" } });
            Assert.Contains("Se enviaron las claves de acceso al correo indicado", navegador.Html);
            var correo = Buzon.EsperaNuevo(antes);
            Assert.Contains("To: verificador@lorrenia.test", correo);
            // EsperaNuevo appends the decoded base64 parts, so the password is found even if the
            // body was encoded.
            Assert.Contains("veri46", correo);
        }
    }
}
