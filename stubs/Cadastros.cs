// Stand-in for the platform's data-service messages and records (sessions, operators, vehicles,
// clients, jobs, the device's serial number and version). The machine's data services stand-in
// (MaquinaSimulada) answers each message from its in-memory store.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;

namespace Solribex.Dominio.Mensagens.ModuloCapacidade.Dados
{
    public record IdentidadeDispositivo(string NumeroSerie)
    {
        public static IdentidadeDispositivo Nenhum { get; } = new(string.Empty);
    }
}

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.Dispositivos.Dados
{
    /// <summary>Named by an alias of the app, which reads nothing from it.</summary>
    public class IdentidadeDispositivo
    {
    }
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;

    public record IdentidadeSessaoDoDispositivo(IdentidadeDispositivo IdentidadeDispositivo, string Id);

    /// <summary>What the operator commands in the session: who operates, with which vehicle, on which job.</summary>
    public record ComandoSessaoDoDispositivo
    {
        public IdentidadeOperador IdentidadeOperador { get; set; }
        public IdentidadeVeiculo IdentidadeVeiculo { get; set; }
        public IdentidadeTrabalho IdentidadeTrabalho { get; set; }
    }

    public record ConfiguracaoSessaoDoDispositivo(IdentidadeCliente IdentidadeCliente);

    public record SessaoDoDispositivo(
        IdentidadeSessaoDoDispositivo Identidade,
        ComandoSessaoDoDispositivo Comando,
        ConfiguracaoSessaoDoDispositivo Configuracao);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo
{
    using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;

    public enum AvisosSessaoDoDispositivo
    {
        Nenhum,
        SucessoAoObterSessaoDoDispositivo,
        SucessoAoAlterarComandoSessaoDoDispositivo,
        SessaoDoDispositivoNaoEncontrada,
    }

    /// <summary>Reads the session open on the device; without arguments, the current one.</summary>
    public class ObterSessaoDoDispositivo : Mensagem<Result<SessaoDoDispositivo, AvisosSessaoDoDispositivo>>
    {
        public ObterSessaoDoDispositivo()
        {
        }

        public ObterSessaoDoDispositivo(IdentidadeDispositivo identidadeDispositivo, IdentidadeSessaoDoDispositivo identidade)
        {
            Identidade = identidade;
        }

        public IdentidadeSessaoDoDispositivo Identidade { get; }
    }

    public class AlterarComandoSessaoDoDispositivo : Mensagem<AvisosSessaoDoDispositivo>
    {
        public AlterarComandoSessaoDoDispositivo(IdentidadeDispositivo identidadeDispositivo,
            IdentidadeSessaoDoDispositivo identidade, ComandoSessaoDoDispositivo comando)
        {
            Identidade = identidade;
            Comando = comando;
        }

        public IdentidadeSessaoDoDispositivo Identidade { get; }
        public ComandoSessaoDoDispositivo Comando { get; }
    }
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados
{
    public record IdentidadeOperador(string Id);

    public record Operador(IdentidadeOperador Identidade, string Nome);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;

    public enum AvisosOperador
    {
        Nenhum,
        SucessoAoObterOperador,
        OperadorNaoEncontrado,
    }

    public class ObterOperador : Mensagem<Result<Operador, AvisosOperador>>
    {
        public ObterOperador(IdentidadeDispositivo identidadeDispositivo, IdentidadeOperador identidade)
        {
            Identidade = identidade;
        }

        public IdentidadeOperador Identidade { get; }
    }
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados
{
    public record IdentidadeVeiculo(string Id);

    public record Veiculo(IdentidadeVeiculo Identidade, string Nome);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;

    public enum AvisosVeiculo
    {
        Nenhum,
        SucessoAoObterVeiculo,
        VeiculoNaoEncontrado,
    }

    public class ObterVeiculo : Mensagem<Result<Veiculo, AvisosVeiculo>>
    {
        public ObterVeiculo(IdentidadeDispositivo identidadeDispositivo, IdentidadeVeiculo identidade)
        {
            Identidade = identidade;
        }

        public IdentidadeVeiculo Identidade { get; }
    }
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados
{
    public record IdentidadeCliente(string Id);

    public record Cliente(IdentidadeCliente Identidade, string Nome);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;

    public enum AvisosCliente
    {
        Nenhum,
        SucessoAoObterCliente,
        ClienteNaoEncontrado,
    }

    public class ObterCliente : Mensagem<Result<Cliente, AvisosCliente>>
    {
        public ObterCliente(IdentidadeDispositivo identidadeDispositivo, IdentidadeCliente identidade)
        {
            Identidade = identidade;
        }

        public IdentidadeCliente Identidade { get; }
    }
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados
{
    public record IdentidadeTrabalho(string Id);

    public record Trabalho(IdentidadeTrabalho Identidade, string Nome);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;

    /// <summary>Lists the jobs of the device, for the job management screen.</summary>
    public class ObterTrabalhos : Mensagem<IReadOnlyList<Trabalho>>
    {
    }
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados
{
    public record NumeroSerieDoDispositivo(string NumeroSerie);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;

    public enum AvisosDispositivo
    {
        Nenhum,
        DispositivoNaoEncontrado,
    }

    public class ObterNumeroSerieDoDispositivo : Mensagem<Result<NumeroSerieDoDispositivo, AvisosDispositivo>>
    {
    }
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Versionamento.Dados
{
    public record Versao(string UltimaAtualizacao);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Versionamento
{
    using Solribex.Maquina.Mensagens.ModuloCapacidade.Versionamento.Dados;

    public enum AvisosVersao
    {
        Nenhum,
        VersaoNaoEncontrada,
    }

    public class ObterVersao : Mensagem<Result<Versao, AvisosVersao>>
    {
        public ObterVersao(IdentidadeDispositivo identidadeDispositivo)
        {
        }
    }
}
