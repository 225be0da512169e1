/*
 * Covers start-up of the sprayer home screen and the navigation out of it: the session names
 * shown, the choice of controller configuration, the job picked in job management, the screen
 * opened for each configuration and vehicle pair, and the configuration and exit buttons. Each
 * test runs the screen's ObterStrings through app.Rodar before reading the names it fills.
 * Configuration, session and vehicle are set through the ajustar hook before start-up, and
 * app.Topo tells which screen ended on top.
 */
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.SelecaoTipoSprayer.TelaInicialSprayer.TipoAplicativoSprayer;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia.ModuloPrincipal;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoNenhum;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.TransistorVeiculoGuia;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Xunit;

namespace Solribex.Aplicacao.Pulverizacao.Testes;

public class TelaInicialTestes
{
    /// <summary>
    /// Returns the home screen after its ObterStrings has run inside Rodar; calling it again after
    /// a configuration change reloads the names.
    /// </summary>
    private static ModeloApresentacaoTelaInicialSprayer ObterStrings(AplicativoEmTeste app)
    {
        var inicial = app.Tela<ModeloApresentacaoTelaInicialSprayer>();
        app.Rodar(inicial.ObterStrings);
        return inicial;
    }

    [Fact]
    public void Iniciar_AbreATelaInicialComASessaoCarregada()
    {
        var app = AplicativoEmTeste.Iniciar();

        var inicial = ObterStrings(app);

        Assert.Equal("Autopropelido 3030", inicial.NomeVeiculo);
        // Execucao is still running after start-up; it completes only when the app is left, as the
        // last test shows.
        Assert.False(app.Execucao.IsCompleted);
    }

    /// <summary>
    /// Configuration 1 names the two-way app and 2 the three-way one; null or an unknown value such
    /// as 7 shows the selection prompt, disables the app button and puts another screen above the
    /// home screen.
    /// </summary>
    [Theory]
    [InlineData(1, "Comando 2 vias", true)]
    [InlineData(2, "Comando 3 vias", true)]
    [InlineData(null, "Selecione Tipo de Controlador", false)]
    [InlineData(7, "Selecione Tipo de Controlador", false)]
    public void ObterStrings_NomeiaOperadorVeiculoEAplicativoPelaConfiguracao(int? configuracao, string aplicativo, bool habilitado)
    {
        var app = AplicativoEmTeste.Iniciar(d => d.ConfiguracaoSprayer = configuracao);

        var inicial = ObterStrings(app);

        Assert.Equal("Joao Pereira", inicial.NomeOperador);
        Assert.Equal("Autopropelido 3030", inicial.NomeVeiculo);
        Assert.Equal(aplicativo, inicial.NomeDoAplicativo);
        Assert.Equal(habilitado, inicial.IsAplicativoEnabled);
        Assert.Equal(habilitado, app.Topo == inicial);
    }

    [Fact]
    public void ObterStrings_CadastroQueFalhaDeixaONome()
    {
        // An operator id the registry cannot resolve leaves NomeOperador null while the vehicle
        // name still loads.
        var app = AplicativoEmTeste.Iniciar(d => d.Sessao.Operador = "op-inexistente");

        var inicial = ObterStrings(app);

        Assert.Null(inicial.NomeOperador);
        Assert.Equal("Autopropelido 3030", inicial.NomeVeiculo);
    }

    [Fact]
    public void SemSessao_NadaECarregadoNemAberto()
    {
        // Without a session no names load and neither button opens a screen, so the home screen
        // stays on top.
        var app = AplicativoEmTeste.Iniciar(d => d.Sessao = null);

        var inicial = ObterStrings(app);
        app.Tocar("BtnNavegacao", "BtnConfiguracao");

        Assert.Null(inicial.NomeOperador);
        Assert.Null(inicial.NomeDoAplicativo);
        Assert.Same(inicial, app.Topo);
    }

    [Theory]
    [InlineData("ComandoDuasVias", "Comando 2 vias")]
    [InlineData("ComandoTresVias", "Comando 3 vias")]
    public void EscolhaDoControlador_GuardaAConfiguracaoEOsNomesASeguem(string comando, string aplicativo)
    {
        // With no configuration, start-up lands on the app configuration screen; choosing a
        // controller there stores the configuration, and rerunning ObterStrings shows the new name
        // and enables the app.
        var app = AplicativoEmTeste.Iniciar(d => d.ConfiguracaoSprayer = null);
        ObterStrings(app);
        app.Tela<ModeloApresentacaoConfiguracaoAplicativoSprayer>();

        app.Tocar(comando);
        var inicial = ObterStrings(app);

        Assert.Equal(aplicativo, inicial.NomeDoAplicativo);
        Assert.True(inicial.IsAplicativoEnabled);
    }

    [Fact]
    public void BtnNavegacao_GravaOTrabalhoEscolhidoNaSessaoEAbreACombinacao()
    {
        var app = AplicativoEmTeste.Iniciar();

        app.Tocar("BtnNavegacao");
        // Selecting a job by its shown name stores its id in the session on ComandoVoltar, and
        // that id reaches the configuration screen's session command and, after management is
        // reopened, its last job.
        app.Tela<ModeloApresentacaoGerenciamentoTrabalho>().TrabalhoSelecionado = "Milho Safrinha 3";
        app.Tocar("ComandoVoltar");

        Assert.Equal("tr-2", app.Dados.Sessao.Trabalho);
        Assert.IsType<ModeloApresentacaoOpcoesSeletorSprayer>(app.Navegacao.Telas[1]);
        Assert.Equal("tr-2", app.Tela<ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia>()
            .SessaoDoDispositivo.Comando.IdentidadeTrabalho.Id);

        app.Voltar().Tocar("ComandoVoltar", "BtnNavegacao");
        Assert.Equal("tr-2", app.Tela<ModeloApresentacaoGerenciamentoTrabalho>().UltimoTrabalho.Id);
    }

    [Fact]
    public void BtnNavegacao_GerenciamentoDeixadoSemEscolhaNaoMudaNada()
    {
        var app = AplicativoEmTeste.Iniciar(d => d.Sessao.Trabalho = "tr-1");

        // Leaving job management without a choice keeps the session job and returns to the home
        // screen.
        app.Tocar("BtnNavegacao", "ComandoVoltar");

        Assert.Equal("tr-1", app.Dados.Sessao.Trabalho);
        app.Tela<ModeloApresentacaoTelaInicialSprayer>();
    }

    /// <summary>
    /// Configuration 2 with a vehicle opens PonteHVeiculoGuia and without one PonteHVeiculoNenhum;
    /// 1 with a vehicle opens TransistorVeiculoGuia and without one PonteHVeiculoGuia; Voltar then
    /// returns to the selector.
    /// </summary>
    [Theory]
    [InlineData(2, "ve-1", typeof(ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia))]
    [InlineData(2, null, typeof(ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoNenhum))]
    [InlineData(1, "ve-1", typeof(ModeloApresentacaoConfiguracaoSprayerTransistorVeiculoGuia))]
    [InlineData(1, null, typeof(ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia))]
    public void Seletor_AbreATelaDaCombinacaoComASessao(int configuracao, string veiculo, Type tela)
    {
        var app = AplicativoEmTeste.Iniciar(d =>
        {
            d.ConfiguracaoSprayer = configuracao;
            d.Sessao.Veiculo = veiculo;
        });

        app.IniciarTrabalho();

        Assert.IsType(tela, app.Topo);
        app.Voltar();
        app.Tela<ModeloApresentacaoOpcoesSeletorSprayer>();
    }

    [Fact]
    public void CombinacaoPonteHVeiculoGuia_AbreNavegacaoStatusBicosEModuloPrincipal()
    {
        var app = AplicativoEmTeste.Iniciar();
        app.IniciarTrabalho();

        app.Tocar("ComandoNavegacao").Tela<ModeloApresentacaoSprayerNavegacaoPonteHVeiculoGuia>();
        app.Voltar().AbreEVolta<ModeloApresentacaoConfiguracaoSistemaStatusPonteHVeiculoGuia>("ComandoSistemaStatus");
        app.AbreEVolta<ModeloApresentacaoVeiculoConfiguracaoBicosPonteHVeiculoGuia>("ComandoConfiguracaoBicos");
        // The main module screen holds the same controller model objects as the machine, not
        // separate ones.
        var moduloPrincipal = app.Tocar("ComandoModuloPrincipal").Tela<ModeloApresentacaoSprayerPonteHVeiculoGuia>();
        Assert.Same(app.Maquina.ControladorPulverizacao, moduloPrincipal.ModeloAplicacaoControladorPulverizacaoPonteH);
        Assert.Same(app.Maquina.ControladorVeiculo, moduloPrincipal.ModeloAplicacaoControladorVeiculoGuia);
        app.Voltar().Tela<ModeloApresentacaoConfiguracaoSprayerPonteHVeiculoGuia>();
        app.Tocar("ComandoVoltar").Tela<ModeloApresentacaoOpcoesSeletorSprayer>();
    }

    [Fact]
    public void BtnConfiguracao_AbreASelecaoDeConfiguracaoDoSprayer_VoltarEGerenciarSaem()
    {
        var app = AplicativoEmTeste.Iniciar();

        // The configuration selection opens with Sprayer as its input; ComandoVoltar then
        // BtnGerenciar ends the run with no screen left, and BtnVoltar on a fresh app ends it too.
        app.Tocar("BtnConfiguracao");
        Assert.Equal(TipoAplicativo.Sprayer, app.Tela<ModeloApresentacaoSelecaoConfiguracao>().Entrada);
        app.Tocar("ComandoVoltar").Tocar("BtnGerenciar");

        Assert.True(app.Execucao.IsCompleted);
        Assert.Null(app.Topo);
        Assert.True(AplicativoEmTeste.Iniciar().Tocar("BtnVoltar").Execucao.IsCompleted);
    }
}
