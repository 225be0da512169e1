// Stand-in for the terminal's data services and devices: an in-memory store seeded from the data
// file, answering each bus message from it, and the device stand-ins built from the same file,
// moved on by Avancar once a second while the terminal runs.
using System.Text.Json;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSprayer.Aplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloPulverizacao.TiposAplicacao;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Versionamento;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Versionamento.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Mathematics.Infraestrutura.Math;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Maquina.Simulacao
{
    public record Registro(string Id, string Nome);

    public record Coordenada(double Latitude, double Longitude)
    {
        public Position2D Posicao() => new(new ArcDegree(Latitude), new ArcDegree(Longitude));
    }

    public class DadosSessao
    {
        public string Id { get; set; }
        public string Operador { get; set; }
        public string Veiculo { get; set; }
        public string Cliente { get; set; }
        public string Trabalho { get; set; }
    }

    public class DadosTanque
    {
        public float? Capacidade { get; set; }
        public float? Nivel { get; set; }
        public float? NivelAlarme { get; set; }
    }

    public class DadosIndicadores
    {
        public double? RendimentoHectare { get; set; }
        public double TempoTrabalhado { get; set; }
        public double TempoEmTranslado { get; set; }
        public double TempoParado { get; set; }
        public EstadoDaMaquina Estado { get; set; }
    }

    public record DadosStatus(bool? Status, bool? CorteSecao);

    public record DadosAlarme(string Nome, DateTime DataHora, bool Resumido);

    public record DadosDispositivoTrabalhando(string Nome, string TipoAplicacao);

    /// <summary>The data file the stand-ins are seeded from.</summary>
    public class DadosDaMaquina
    {
        public string NumeroSerie { get; set; }
        public string UltimaAtualizacao { get; set; }
        public List<Registro> Operadores { get; set; } = new();
        public List<Registro> Veiculos { get; set; } = new();
        public List<Registro> Clientes { get; set; } = new();
        public List<Registro> Trabalhos { get; set; } = new();
        public DadosSessao Sessao { get; set; }
        public int? ConfiguracaoSprayer { get; set; }
        public string TipoAntena { get; set; }
        public DadosTanque Tanque { get; set; } = new();
        public DadosIndicadores Indicadores { get; set; } = new();
        public List<double> Secoes { get; set; } = new();
        public DadosStatus StatusPulverizador { get; set; }
        public DadosStatus StatusVeiculo { get; set; }
        public Coordenada Posicao { get; set; }
        public Coordenada PontoA { get; set; }
        public List<DadosAlarme> Alarmes { get; set; } = new();
        public List<DadosDispositivoTrabalhando> DispositivosTrabalhando { get; set; } = new();

        public static DadosDaMaquina Carregar(string caminho) =>
            JsonSerializer.Deserialize<DadosDaMaquina>(File.ReadAllText(caminho),
                new JsonSerializerOptions { Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } });
    }

    /// <summary>The machine: its data services on the bus and its devices.</summary>
    public class MaquinaSimulada
    {
        private readonly DadosDaMaquina dados;
        private readonly IdentidadeDispositivo dispositivo;
        private readonly Dictionary<IdentidadeAplicativo, object> dispositivosAplicativo = new();
        private readonly Dictionary<IdentidadeDispositivoControlando, DispositivoControlando<ParametroTipoAplicacaoPulverizacao>> dispositivosControlando = new();
        private readonly HashSet<IdentidadeDispositivo> dispositivosAplicando = new();

        public MaquinaSimulada(DadosDaMaquina dados)
        {
            this.dados = dados;
            dispositivo = new IdentidadeDispositivo(dados.NumeroSerie ?? string.Empty);
            dispositivosAplicativo[FabricaIdentidadeAplicativo.Sprayer] = new DispositivoAplicativo<ParametrosAplicativoSprayer>(
                dispositivo, FabricaIdentidadeAplicativo.Sprayer, new ParametrosAplicativoSprayer())
            {
                ConfiguracaoPadrao = new ConfiguracaoPadrao(dados.ConfiguracaoSprayer ?? 0),
            };
            dispositivosAplicativo[FabricaIdentidadeAplicativo.Solribex] = new DispositivoAplicativo<ParametrosAplicativoSolribex>(
                dispositivo, FabricaIdentidadeAplicativo.Solribex, new ParametrosAplicativoSolribex
                {
                    TipoAntena = string.IsNullOrEmpty(dados.TipoAntena) ? null : dados.TipoAntena,
                });

            RegistrarCadastros();
            RegistrarDispositivos();
            ControladorPulverizacao = CriarControladorPulverizacao();
            ControladorVeiculo = new ModeloAplicacaoControladorVeiculoGuia
            {
                Controlador = CriarControlador(dados.StatusVeiculo),
                PontoA = dados.PontoA?.Posicao(),
            };
            MonitorDispositivos.MonitorDispositivosTrabalhando.Selecionado = new DispositivoTrabalhando(() => dados.Trabalhos
                .Where(t => t.Id == dados.Sessao?.Trabalho)
                .Select(t => new Trabalho(new IdentidadeTrabalho(t.Id), t.Nome))
                .FirstOrDefault());
            foreach (var trabalhando in dados.DispositivosTrabalhando)
            {
                MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.Add(
                    new DispositivoTrabalhandoPorAplicacao(new IdentidadeDispositivoTrabalhandoPorAplicacao(
                        trabalhando.Nome, new IdentidadeTipoAplicacao(trabalhando.TipoAplicacao))));
            }
        }

        public Bus Bus { get; } = new();

        public ModeloAplicacaoControladorPulverizacaoPonteH ControladorPulverizacao { get; }

        public ModeloAplicacaoControladorVeiculoGuia ControladorVeiculo { get; }

        public MonitorDispositivos MonitorDispositivos { get; } = new();

        /// <summary>One second goes by: the indicators count it and each working device is published again.</summary>
        public void Avancar()
        {
            ControladorPulverizacao.Indicadores.Avancar(1);
            var trabalhando = MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao;
            for (var i = 0; i < trabalhando.Count; i++)
            {
                trabalhando[i] = trabalhando[i];
            }
        }

        private SessaoDoDispositivo Sessao()
        {
            var sessao = dados.Sessao;
            if (sessao == null)
            {
                return null;
            }

            return new SessaoDoDispositivo(
                new IdentidadeSessaoDoDispositivo(dispositivo, sessao.Id),
                new ComandoSessaoDoDispositivo
                {
                    IdentidadeOperador = sessao.Operador == null ? null : new IdentidadeOperador(sessao.Operador),
                    IdentidadeVeiculo = sessao.Veiculo == null ? null : new IdentidadeVeiculo(sessao.Veiculo),
                    IdentidadeTrabalho = sessao.Trabalho == null ? null : new IdentidadeTrabalho(sessao.Trabalho),
                },
                new ConfiguracaoSessaoDoDispositivo(sessao.Cliente == null ? null : new IdentidadeCliente(sessao.Cliente)));
        }

        private static Registro Procurar(List<Registro> registros, string id) => registros.FirstOrDefault(r => r.Id == id);

        private void RegistrarCadastros()
        {
            Bus.Registrar<ObterSessaoDoDispositivo, Result<SessaoDoDispositivo, AvisosSessaoDoDispositivo>>(m =>
            {
                var sessao = Sessao();
                return sessao == null || (m.Identidade != null && m.Identidade != sessao.Identidade)
                    ? new(null, AvisosSessaoDoDispositivo.SessaoDoDispositivoNaoEncontrada)
                    : new(sessao, AvisosSessaoDoDispositivo.SucessoAoObterSessaoDoDispositivo);
            });
            Bus.Registrar<AlterarComandoSessaoDoDispositivo, AvisosSessaoDoDispositivo>(m =>
            {
                if (Sessao()?.Identidade != m.Identidade)
                {
                    return AvisosSessaoDoDispositivo.SessaoDoDispositivoNaoEncontrada;
                }

                dados.Sessao.Operador = m.Comando.IdentidadeOperador?.Id;
                dados.Sessao.Veiculo = m.Comando.IdentidadeVeiculo?.Id;
                dados.Sessao.Trabalho = m.Comando.IdentidadeTrabalho?.Id;
                return AvisosSessaoDoDispositivo.SucessoAoAlterarComandoSessaoDoDispositivo;
            });
            Bus.Registrar<ObterOperador, Result<Operador, AvisosOperador>>(m =>
                Procurar(dados.Operadores, m.Identidade.Id) is { } r
                    ? new(new Operador(m.Identidade, r.Nome), AvisosOperador.SucessoAoObterOperador)
                    : new(null, AvisosOperador.OperadorNaoEncontrado));
            Bus.Registrar<ObterVeiculo, Result<Veiculo, AvisosVeiculo>>(m =>
                Procurar(dados.Veiculos, m.Identidade.Id) is { } r
                    ? new(new Veiculo(m.Identidade, r.Nome), AvisosVeiculo.SucessoAoObterVeiculo)
                    : new(null, AvisosVeiculo.VeiculoNaoEncontrado));
            Bus.Registrar<ObterCliente, Result<Cliente, AvisosCliente>>(m =>
                Procurar(dados.Clientes, m.Identidade?.Id) is { } r
                    ? new(new Cliente(m.Identidade, r.Nome), AvisosCliente.SucessoAoObterCliente)
                    : new(null, AvisosCliente.ClienteNaoEncontrado));
            Bus.Registrar<ObterTrabalhos, IReadOnlyList<Trabalho>>(_ =>
                dados.Trabalhos.Select(t => new Trabalho(new IdentidadeTrabalho(t.Id), t.Nome)).ToList());
            Bus.Registrar<ObterNumeroSerieDoDispositivo, Result<NumeroSerieDoDispositivo, AvisosDispositivo>>(_ =>
                dados.NumeroSerie == null
                    ? new(null, AvisosDispositivo.DispositivoNaoEncontrado)
                    : new(new NumeroSerieDoDispositivo(dados.NumeroSerie), AvisosDispositivo.Nenhum));
            Bus.Registrar<ObterVersao, Result<Versao, AvisosVersao>>(_ =>
                dados.UltimaAtualizacao == null
                    ? new(null, AvisosVersao.VersaoNaoEncontrada)
                    : new(new Versao(dados.UltimaAtualizacao), AvisosVersao.Nenhum));
        }

        private void RegistrarDispositivos()
        {
            RegistrarAplicativo<ParametrosAplicativoSprayer>();
            RegistrarAplicativo<ParametrosAplicativoSolribex>();
            Bus.Registrar<ObterOuInicializarDispositivoAplicando, Result<DispositivoAplicando, AvisosDispositivoAplicando>>(m =>
            {
                dispositivosAplicando.Add(m.IdentidadeDispositivo);
                return new(new DispositivoAplicando(m.IdentidadeDispositivo), AvisosDispositivoAplicando.SucessoAoObterDispositivoAplicando);
            });
            Bus.Registrar<ObterDispositivoControlandoPulverizacao,
                Result<DispositivoControlando<ParametroTipoAplicacaoPulverizacao>, AvisosDispositivoControlando>>(m =>
            {
                if (!dispositivosControlando.ContainsKey(m.Identidade)
                    && m.LarguraAoInicializar != null
                    && dispositivosAplicando.Contains(m.Identidade.IdentidadeDispositivo))
                {
                    dispositivosControlando[m.Identidade] = new(m.Identidade,
                        new ParametroTipoAplicacaoPulverizacao { Largura = m.LarguraAoInicializar });
                }

                return dispositivosControlando.TryGetValue(m.Identidade, out var registro)
                    ? new(Copia(registro), AvisosDispositivoControlando.SucessoAoObterDispositivoControlando)
                    : new(null, AvisosDispositivoControlando.DispositivoControlandoNaoEncontrado);
            });
            Bus.Registrar<AlterarDispositivoControlandoPulverizacao, AvisosDispositivoControlando>(m =>
            {
                if (!dispositivosControlando.ContainsKey(m.DispositivoControlando.Identidade))
                {
                    return AvisosDispositivoControlando.DispositivoControlandoNaoEncontrado;
                }

                dispositivosControlando[m.DispositivoControlando.Identidade] = Copia(m.DispositivoControlando);
                return AvisosDispositivoControlando.Nenhum;
            });
        }

        private void RegistrarAplicativo<TParametros>()
            where TParametros : new()
        {
            Bus.Registrar<ObterDispositivoAplicativo<TParametros>, Result<DispositivoAplicativo<TParametros>, AvisosDispositivoAplicativo>>(m =>
            {
                if (m.IdentidadeDispositivo != dispositivo)
                {
                    return new(null, AvisosDispositivoAplicativo.DispositivoAplicativoNaoEncontrado);
                }

                if (!dispositivosAplicativo.ContainsKey(m.IdentidadeAplicativo) && m.Inicializar)
                {
                    dispositivosAplicativo[m.IdentidadeAplicativo] =
                        new DispositivoAplicativo<TParametros>(dispositivo, m.IdentidadeAplicativo, new TParametros());
                }

                return dispositivosAplicativo.TryGetValue(m.IdentidadeAplicativo, out var registro)
                    ? new(Copia((DispositivoAplicativo<TParametros>)registro), AvisosDispositivoAplicativo.SucessoAoObterDispositivoAplicativo)
                    : new(null, AvisosDispositivoAplicativo.DispositivoAplicativoNaoEncontrado);
            });
            Bus.Registrar<AlterarDispositivoAplicativo<TParametros>, AvisosDispositivoAplicativo>(m =>
            {
                var registro = m.DispositivoAplicativo;
                if (registro.IdentidadeDispositivo != dispositivo || !dispositivosAplicativo.ContainsKey(registro.IdentidadeAplicativo))
                {
                    return AvisosDispositivoAplicativo.DispositivoAplicativoNaoEncontrado;
                }

                dispositivosAplicativo[registro.IdentidadeAplicativo] = Copia(registro);
                return AvisosDispositivoAplicativo.SucessoAoAlterarDispositivoAplicativo;
            });
        }

        /// <summary>Records leave and enter the store as copies, as they would through a database.</summary>
        private static T Copia<T>(T registro) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(registro));

        private Controlador CriarControlador(DadosStatus status)
        {
            if (status == null)
            {
                return null;
            }

            return new Controlador
            {
                StatusControlador = new StatusControlador(status.Status, status.CorteSecao, dados.Posicao?.Posicao()),
                ConfiguracaoControlador = new ConfiguracaoControlador(
                    new SessaoDeTrabalho(dados.Secoes.Select(l => new Secao(new Metre(l))).ToList())),
            };
        }

        private ModeloAplicacaoControladorPulverizacaoPonteH CriarControladorPulverizacao()
        {
            var controlador = new ModeloAplicacaoControladorPulverizacaoPonteH(
                new IdentidadeDispositivoControlando(dispositivo, new IdentidadeTipoControlador(IdentidadeTipoAplicacao.Pulverizacao, 2)),
                Sessao,
                parametros =>
                {
                    dados.Tanque.Capacidade = parametros.CapacidadeDoTanque;
                    dados.Tanque.NivelAlarme = parametros.NivelAlarmeTanque;
                })
            {
                Controlador = CriarControlador(dados.StatusPulverizador),
                Parametros = new ParametrosPulverizacao
                {
                    CapacidadeDoTanque = dados.Tanque.Capacidade,
                    NivelAlarmeTanque = dados.Tanque.NivelAlarme,
                },
            };
            controlador.ComandoAlteraParametroPulverizacao.Execute(null);
            var indicadores = controlador.Indicadores;
            indicadores.CapacidadeTanqueAtual = dados.Tanque.Nivel;
            indicadores.RendimentoHectare = dados.Indicadores.RendimentoHectare;
            indicadores.TempoTrabalhado = new Segundos(dados.Indicadores.TempoTrabalhado);
            indicadores.TempoEmTranslado = new Segundos(dados.Indicadores.TempoEmTranslado);
            indicadores.TempoParado = new Segundos(dados.Indicadores.TempoParado);
            indicadores.Estado = dados.Indicadores.Estado;
            foreach (var alarme in dados.Alarmes.OrderBy(a => a.DataHora))
            {
                if (alarme.Resumido)
                {
                    controlador.ListBibliotecaAlarmeResumido.Add(new ApontamentoAlarmeResumido(
                        new IdentidadeApontamentoAlarmeResumido(alarme.Nome, new DataHora(alarme.DataHora))));
                }
                else
                {
                    controlador.ListBibliotecaAlarme.Add(new ApontamentoAlarme(
                        new IdentidadeApontamentoAlarme(alarme.Nome, new DataHora(alarme.DataHora))));
                }
            }

            return controlador;
        }
    }
}
