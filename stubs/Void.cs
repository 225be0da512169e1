// Stand-in for the platform's Void: the input or output type of a screen that takes or returns nothing.
// It sits in namespace Solribex itself, so that it wins over System.Void in every Solribex namespace.
namespace Solribex
{
    public struct Void
    {
    }
}

// Platform namespaces that the app imports but takes no type from. A namespace reaches another
// assembly only through a type, so each holds one internal marker.
namespace Solribex.FrameworkLib.Presentation.View { internal static class Espaco { } }
namespace Solribex.Framework.Aplicacao { internal static class Espaco { } }
namespace Solribex.Framework.Aplicacao.Presentation.View.UseCase { internal static class Espaco { } }
namespace Solribex.Framework.Aplicacao.Presentation.View.UseCase.PresentationModelPool { internal static class Espaco { } }
namespace Solribex.Framework.Aplicacao.Presentation.View.UseCase.PresentationModelFactory { internal static class Espaco { } }
namespace Solribex.Infraestrutura.Dependency { internal static class Espaco { } }
namespace Solribex.Dominio.Mensagens.ModuloOperacao { internal static class Espaco { } }
namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloThornton.Aplicativos { internal static class Espaco { } }
namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens { internal static class Espaco { } }
namespace Solribex.Maquina.Cadastro.DominioOperacao.Mensagens { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.Mensagens { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.Mensagens.ComputadorDeRota { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.Mensagens.ConhecimentosDoEntorno { public class EncosteParedes { } }
namespace Solribex.Maquina.Controladores.Mensagens.ModuloOperacao { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.Mensagens.ModuloPulverizacao.ComunicacaoControlador { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.Mensagens.ModuloPulverizacao.ModeloAplicacaoControlador { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.Mensagens.Relatorios { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.Mensagens.Relatorios.ProducaoDoTrabalho { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Analitico.Spray { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Analitico.Spray.Calculos { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Emissor { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao.Dados.Maps.PosicoesManuais { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModuloEmbarcados { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModuloImplemento { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils.CameraScaleUtils { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils.Maps { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Utils.TiposImplementosSistemaExecucao { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Analitico { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloApresentacao.CameraVeiculo.Aplicativos { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloApresentacao.CodificadorVelocimetro { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Pulverizacao.Aplicativos { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Pulverizacao.FatorDeRoteio.Supressores { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Pulverizacao.ModuloSupervisorio { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Veiculo.Aplicativos { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.ModeloMapa.Veiculo { internal static class Espaco { } }
namespace Solribex.Maquina.Embarcado.Componentes.Mensagens { internal static class Espaco { } }
namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados { internal static class Espaco { } }
namespace Solribex.Maquina.Mensagens.ModuloOperacao.Mensagens { internal static class Espaco { } }
namespace Solribex.Maquina.Mensagens.ModuloOperacao.Relatorios.Mensagens { internal static class Espaco { } }
namespace Solribex.Maquina.Mensagens.MoludoOperacao.GPS.Dados { internal static class Espaco { } }
namespace Solribex.Maquina.Mensagens.ModuloOperacao.GPS.Dados { public class PosicaoDaAntena { } }
namespace Solribex.Mathematics.Model.Geometry { internal static class Espaco { } }
namespace Solribex.Mathematics.Model.Geometry.Vectors { internal static class Espaco { } }
namespace Solribex.Maquina.Controladores.Mensagens.ModuloPulverizacao.Sensores.Dados { internal static class Espaco { } }
