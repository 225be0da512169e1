// Stand-in for the platform's application, controller-type and device records with their
// repositories: each repository call is a message that the machine's data services stand-in
// (MaquinaSimulada) answers from its in-memory store.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados
{
    public record IdentidadeAplicativo(string Nome);
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;

    public static class FabricaIdentidadeAplicativo
    {
        public static IdentidadeAplicativo Sprayer { get; } = new("Sprayer");
        public static IdentidadeAplicativo Solribex { get; } = new("Solribex");
    }
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados
{
    public record IdentidadeTipoAplicacao(string Nome)
    {
        public static IdentidadeTipoAplicacao Pulverizacao { get; } = new("Pulverizacao");
        public static IdentidadeTipoAplicacao Veiculo { get; } = new("Veiculo");
    }
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao
{
    using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

    public static class FabricaIdentidadeTipoAplicacao
    {
        public static IdentidadeTipoAplicacao Pulverizacao => IdentidadeTipoAplicacao.Pulverizacao;
        public static IdentidadeTipoAplicacao Veiculo => IdentidadeTipoAplicacao.Veiculo;
    }
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados
{
    using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

    public record IdentidadeTipoControlador(IdentidadeTipoAplicacao IdentidadeTipoAplicacao, int Valor);
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados
{
    using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;

    public record IdentidadeDispositivoControlando(IdentidadeDispositivo IdentidadeDispositivo,
        IdentidadeTipoControlador IdentidadeTipoControlador);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;

    public enum AvisosDispositivoAplicativo
    {
        Nenhum,
        SucessoAoObterDispositivoAplicativo,
        SucessoAoAlterarDispositivoAplicativo,
        DispositivoAplicativoNaoEncontrado,
    }

    /// <summary>Which controller the application is set up for; 0 when none was chosen.</summary>
    public record ConfiguracaoPadrao(int Valor);

    /// <summary>An application installed on a device, with its default configuration and parameters.</summary>
    public record DispositivoAplicativo<TParametros>(IdentidadeDispositivo IdentidadeDispositivo,
        IdentidadeAplicativo IdentidadeAplicativo, TParametros Parametros)
    {
        public ConfiguracaoPadrao ConfiguracaoPadrao { get; set; } = new(0);
    }

    /// <summary>Reads the device's application record, creating it first when asked to.</summary>
    public class ObterDispositivoAplicativo<TParametros>
        : Mensagem<Result<DispositivoAplicativo<TParametros>, AvisosDispositivoAplicativo>>
    {
        public ObterDispositivoAplicativo(IdentidadeDispositivo identidadeDispositivo,
            IdentidadeAplicativo identidadeAplicativo, bool inicializar)
        {
            IdentidadeDispositivo = identidadeDispositivo;
            IdentidadeAplicativo = identidadeAplicativo;
            Inicializar = inicializar;
        }

        public IdentidadeDispositivo IdentidadeDispositivo { get; }
        public IdentidadeAplicativo IdentidadeAplicativo { get; }
        public bool Inicializar { get; }
    }

    public class AlterarDispositivoAplicativo<TParametros> : Mensagem<AvisosDispositivoAplicativo>
    {
        public AlterarDispositivoAplicativo(DispositivoAplicativo<TParametros> dispositivoAplicativo)
        {
            DispositivoAplicativo = dispositivoAplicativo;
        }

        public DispositivoAplicativo<TParametros> DispositivoAplicativo { get; }
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
    using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;

    /// <summary>Repository calls shared by every application's repository.</summary>
    public static class RepositorioDispositivoAplicativo<TParametros>
    {
        public static Task<Result<DispositivoAplicativo<TParametros>, AvisosDispositivoAplicativo>> ObterOuInicializar(
            Bus bus, IdentidadeDispositivo identidadeDispositivo, IdentidadeAplicativo identidadeAplicativo)
        {
            return bus.Send(new ObterDispositivoAplicativo<TParametros>(identidadeDispositivo, identidadeAplicativo, true));
        }

        public static Task<AvisosDispositivoAplicativo> Alterar(Bus bus, DispositivoAplicativo<TParametros> dispositivoAplicativo)
        {
            return bus.Send(new AlterarDispositivoAplicativo<TParametros>(dispositivoAplicativo));
        }
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSprayer.Aplicativos
{
    public class ParametrosAplicativoSprayer
    {
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSpreader.Aplicativos
{
    public class ParametrosAplicativoSpreader
    {
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.Aplicativos
{
    public class ParametrosAplicativoSolribex
    {
        /// <summary>The GPS antenna installed; null when none is set.</summary>
        public string TipoAntena { get; set; }
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSprayer.DispositivosAplicativo
{
    using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
    using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
    using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSprayer.Aplicativos;
    using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;

    public static class RepositorioDispositivoAplicativoSprayer
    {
        public static Task<Result<DispositivoAplicativo<ParametrosAplicativoSprayer>, AvisosDispositivoAplicativo>> ObterOuInicializar(
            Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo)
        {
            return RepositorioDispositivoAplicativo<ParametrosAplicativoSprayer>.ObterOuInicializar(
                bus, identidadeDispositivo, FabricaIdentidadeAplicativo.Sprayer);
        }

        public static Task<AvisosDispositivoAplicativo> Alterar(Bus bus, IdentidadeDispositivo solicitante,
            DispositivoAplicativo<ParametrosAplicativoSprayer> dispositivoAplicativo)
        {
            return RepositorioDispositivoAplicativo<ParametrosAplicativoSprayer>.Alterar(bus, dispositivoAplicativo);
        }
    }
}

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.DispositivoAplicativos
{
    using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
    using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
    using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.Aplicativos;
    using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;

    public static class RepositorioDispositivoAplicativoSolribex
    {
        public static Task<Result<DispositivoAplicativo<ParametrosAplicativoSolribex>, AvisosDispositivoAplicativo>> ObterOuInicializar(
            Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo)
        {
            return RepositorioDispositivoAplicativo<ParametrosAplicativoSolribex>.ObterOuInicializar(
                bus, identidadeDispositivo, FabricaIdentidadeAplicativo.Solribex);
        }
    }
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.TiposControlador
{
    /// <summary>The spraying controller types, by the value of their controller-type identity.</summary>
    public enum IdentidadeTipoControladorPulverizacao
    {
        Nenhum = 0,
        PonteH = 2,
        Transistor = 3,
    }
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.TiposAplicacao
{
    using Solribex.Mathematics.Model.Dimensions.Length;

    /// <summary>What a spraying controller applies: three fixed-rate doses over a boom width.</summary>
    public class ParametroTipoAplicacaoPulverizacao
    {
        public Metre Largura { get; set; }
        public float? Dose1 { get; set; }
        public float? Dose2 { get; set; }
        public float? Dose3 { get; set; }
    }
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando
{
    using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;

    public enum AvisosDispositivoControlando
    {
        Nenhum,
        SucessoAoObterDispositivoControlando,
        DispositivoControlandoNaoEncontrado,
    }

    /// <summary>A controller of one type on a device, with what it applies.</summary>
    public record DispositivoControlando<TParametros>(IdentidadeDispositivoControlando Identidade, TParametros Parametros);
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.DispositivosAplicando
{
    public enum AvisosDispositivoAplicando
    {
        Nenhum,
        SucessoAoObterDispositivoAplicando,
    }

    /// <summary>The device applying the spray; it is created with the device when first asked for.</summary>
    public record DispositivoAplicando(IdentidadeDispositivo IdentidadeDispositivo);

    public class ObterOuInicializarDispositivoAplicando : Mensagem<Result<DispositivoAplicando, AvisosDispositivoAplicando>>
    {
        public ObterOuInicializarDispositivoAplicando(IdentidadeDispositivo identidadeDispositivo)
        {
            IdentidadeDispositivo = identidadeDispositivo;
        }

        public IdentidadeDispositivo IdentidadeDispositivo { get; }
    }

    public static class RepositorioDispositivoAplicandoPulverizacao
    {
        public static Task<Result<DispositivoAplicando, AvisosDispositivoAplicando>> ObterOuInicializar(
            Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo)
        {
            return bus.Send(new ObterOuInicializarDispositivoAplicando(identidadeDispositivo));
        }
    }
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.DispositivosControlando
{
    using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
    using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
    using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.TiposAplicacao;
    using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.TiposControlador;
    using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
    using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
    using Solribex.Mathematics.Model.Dimensions.Length;

    /// <summary>Reads a spraying controller record; with a width it is created first when missing.</summary>
    public class ObterDispositivoControlandoPulverizacao
        : Mensagem<Result<DispositivoControlando<ParametroTipoAplicacaoPulverizacao>, AvisosDispositivoControlando>>
    {
        public ObterDispositivoControlandoPulverizacao(IdentidadeDispositivoControlando identidade, Metre larguraAoInicializar)
        {
            Identidade = identidade;
            LarguraAoInicializar = larguraAoInicializar;
        }

        public IdentidadeDispositivoControlando Identidade { get; }
        public Metre LarguraAoInicializar { get; }
    }

    public class AlterarDispositivoControlandoPulverizacao : Mensagem<AvisosDispositivoControlando>
    {
        public AlterarDispositivoControlandoPulverizacao(DispositivoControlando<ParametroTipoAplicacaoPulverizacao> dispositivoControlando)
        {
            DispositivoControlando = dispositivoControlando;
        }

        public DispositivoControlando<ParametroTipoAplicacaoPulverizacao> DispositivoControlando { get; }
    }

    public static class RepositorioDispositivoControlandoPulverizacao
    {
        public static Task<Result<DispositivoControlando<ParametroTipoAplicacaoPulverizacao>, AvisosDispositivoControlando>> Obter(
            Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo,
            IdentidadeTipoControladorPulverizacao tipo)
        {
            return bus.Send(new ObterDispositivoControlandoPulverizacao(Identidade(identidadeDispositivo, tipo), null));
        }

        public static Task<Result<DispositivoControlando<ParametroTipoAplicacaoPulverizacao>, AvisosDispositivoControlando>> ObterOuInicializar(
            Bus bus, IdentidadeDispositivo solicitante, IdentidadeDispositivo identidadeDispositivo,
            IdentidadeTipoControladorPulverizacao tipo, Metre largura)
        {
            return bus.Send(new ObterDispositivoControlandoPulverizacao(Identidade(identidadeDispositivo, tipo), largura));
        }

        public static Task<AvisosDispositivoControlando> Alterar(Bus bus, IdentidadeDispositivo solicitante,
            DispositivoControlando<ParametroTipoAplicacaoPulverizacao> dispositivoControlando)
        {
            return bus.Send(new AlterarDispositivoControlandoPulverizacao(dispositivoControlando));
        }

        private static IdentidadeDispositivoControlando Identidade(IdentidadeDispositivo identidadeDispositivo,
            IdentidadeTipoControladorPulverizacao tipo)
        {
            return new IdentidadeDispositivoControlando(identidadeDispositivo,
                new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Pulverizacao, (int)tipo));
        }
    }
}
