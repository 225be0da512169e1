/*
 * Drives the guided-vehicle navigation screen end to end through AplicativoEmTeste. Each test
 * starts the app, optionally adjusting DadosDaMaquina first, starts a job and taps
 * ComandoNavegacao, then reads the screen's flags or the machine's controllers. Status cases set
 * StatusControlador on both controllers and check that the screen's flags follow them. Shapefile
 * cases write real files into fresh temporary folders, queue their paths on app.Caminhos and tap
 * the load commands, so each path must be queued before the command that consumes it. Device cases
 * add devices inside app.Rodar and inspect the legends and visibility the screen assigns.
 */
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;
using Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia.ModuloPrincipal;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Simulacao;
using Solribex.Mathematics.Model.Legends;
using Xunit;

namespace Solribex.Aplicacao.Pulverizacao.Testes;

public class NavegacaoTestes
{
    /// <summary>
    /// Returns the app together with the navigation screen it ends on; ajustar runs on the machine
    /// data before start-up, which is how tests remove the vehicle status or move point A.
    /// </summary>
    private static (AplicativoEmTeste App, ModeloApresentacaoSprayerNavegacaoPonteHVeiculoGuia Tela) AbrirNavegacao(
        Action<DadosDaMaquina> ajustar = null)
    {
        var app = AplicativoEmTeste.Iniciar(ajustar).IniciarTrabalho().Tocar("ComandoNavegacao");
        return (app, app.Tela<ModeloApresentacaoSprayerNavegacaoPonteHVeiculoGuia>());
    }

    [Fact]
    public void Navegacao_MostraOsControladoresPintaOsDispositivosEAbreSuasTelas()
    {
        var (app, navegacao) = AbrirNavegacao();

        Assert.True(navegacao.StatusControladores);
        Assert.True(navegacao.StatusCorteSecao);
        Assert.True(navegacao.CheckIfTerminarCurva);
        // Advancing the machine inside Rodar lets the screen react to the device list it produces;
        // the first device then has a fixed legend on its continuous telemetry and the second is
        // hidden.
        app.Rodar(app.Maquina.Avancar);
        var dispositivos = app.Maquina.MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao;
        Assert.IsType<LegendaFixa>(dispositivos[0].ColecaoTelemetriaContinua.Legenda);
        Assert.False(dispositivos[1].Visivel);
        app.AbreEVolta<ModeloApresentacaoListaDeAlarmes>("ComandoListaAlarmes");
        app.AbreEVolta<ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia>("ComandoConfiguracaoTanque");
        app.AbreEVolta<ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia>("ComandoTesteCalibrar");
        app.AbreEVolta<ModeloApresentacaoOperacaoPonteHVeiculoGuia>("ComandoSimularTrabalho");
    }

    /// <summary>
    /// Both constructor arguments take the same value, so each row makes one controller fully true,
    /// false or unknown; only the first row, where both agree on true, expects true, and a false or
    /// null from either side gives false.
    /// </summary>
    [Theory]
    [InlineData(true, true, true)]
    [InlineData(true, false, false)]
    [InlineData(false, true, false)]
    [InlineData(null, true, false)]
    public void Status_SoQuandoOsDoisControladoresConcordam(bool? veiculo, bool? pulverizador, bool esperado)
    {
        var (app, navegacao) = AbrirNavegacao();
        var posicao = app.Dados.Posicao.Posicao();

        app.Maquina.ControladorVeiculo.Controlador.StatusControlador = new StatusControlador(veiculo, veiculo, posicao);
        app.Maquina.ControladorPulverizacao.Controlador.StatusControlador = new StatusControlador(pulverizador, pulverizador, posicao);

        Assert.Equal(esperado, navegacao.StatusControladores);
        Assert.Equal(esperado, navegacao.StatusCorteSecao);
    }

    [Fact]
    public void Status_SemControladorDoVeiculoEFalso()
    {
        // Clearing StatusVeiculo before start-up turns all three flags false, the curve-finishing
        // one included.
        var (_, navegacao) = AbrirNavegacao(d => d.StatusVeiculo = null);

        Assert.False(navegacao.StatusControladores);
        Assert.False(navegacao.StatusCorteSecao);
        Assert.False(navegacao.CheckIfTerminarCurva);
    }

    [Fact]
    public void TerminarCurva_ControladorDoVeiculoAindaSemStatusEFalso()
    {
        var (app, navegacao) = AbrirNavegacao();

        // Setting the vehicle status to null after the screen is already open is enough to turn
        // CheckIfTerminarCurva false.
        app.Maquina.ControladorVeiculo.Controlador.StatusControlador = null;

        Assert.False(navegacao.CheckIfTerminarCurva);
    }

    [Theory]
    [InlineData(9, false)]
    [InlineData(11, true)]
    public void TerminarCurva_SoAMaisDe10MetrosDoPontoA(double metrosAoNorte, bool esperado)
    {
        // Point A is moved north by adding metrosAoNorte divided by 110_760 to the latitude, so 9
        // adds about 0.0000813 and 11 about 0.0000993 degrees; the rows expect false for 9 and
        // true for 11.
        var (_, navegacao) = AbrirNavegacao(d => d.PontoA = d.Posicao with { Latitude = d.Posicao.Latitude + metrosAoNorte / 110_760 });

        Assert.Equal(esperado, navegacao.CheckIfTerminarCurva);
    }

    [Fact]
    public void DispositivoQueEntraNoMapa_RecebeAsLegendasDaTela_EOVeiculoFicaOculto()
    {
        var (app, _) = AbrirNavegacao();
        var dispositivos = app.Maquina.MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao;
        var pulverizador = new DispositivoTrabalhandoPorAplicacao(new("Barra 2", IdentidadeTipoAplicacao.Pulverizacao));
        var veiculo = new DispositivoTrabalhandoPorAplicacao(new("Trator 7200J", IdentidadeTipoAplicacao.Veiculo));

        // Both devices are added inside Rodar so the screen's handling of the collection change
        // has run before the assertions read the devices.
        app.Rodar(() =>
        {
            dispositivos.Add(pulverizador);
            dispositivos.Add(veiculo);
        });

        // The sprayer device gets a custom-color legend on its summarized alarms and one legend
        // object shared by its point and summarized point telemetry, and of the collections
        // checked only continuous telemetry stays visible; the vehicle device is hidden and gets
        // no legend.
        Assert.IsType<LegendaCustomColorStrategy>(pulverizador.ColecaoApontamentoAlarmeResumido.Legenda);
        Assert.Same(pulverizador.ColecaoTelemetriaPontual.Legenda, pulverizador.ColecaoTelemetriaPontualResumida.Legenda);
        Assert.False(pulverizador.ColecaoApontamentoAlarme.Visivel);
        Assert.False(pulverizador.ColecaoTelemetriaContinuaResumida.Visivel);
        Assert.True(pulverizador.ColecaoTelemetriaContinua.Visivel);
        Assert.False(veiculo.Visivel);
        Assert.Null(veiculo.ColecaoTelemetriaContinua.Legenda);
    }

    /// <summary>
    /// Each call writes into its own new temporary folder, so files with the same name never
    /// collide; the .dbf is written beside the .shp, which is why callers reach it with
    /// Path.ChangeExtension, and each feature carries a Nome attribute equal to the file name.
    /// </summary>
    private static string CriarShapefile(string nome, params Geometry[] geometrias)
    {
        var pasta = Directory.CreateTempSubdirectory().FullName;
        var caminho = Path.Combine(pasta, nome + ".shp");
        NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(
            geometrias.Select(g => new Feature(g, new AttributesTable { { "Nome", nome } })), caminho);
        return caminho;
    }

    /// <summary>
    /// A closed triangle ring of four coordinates, the last repeating the first, given as
    /// (longitude, latitude) because Coordinate takes X then Y.
    /// </summary>
    private static readonly Polygon Talhao = new(new LinearRing(new[]
    {
        new Coordinate(-47.65, -22.72), new Coordinate(-47.64, -22.72), new Coordinate(-47.64, -22.73), new Coordinate(-47.65, -22.72),
    }));

    /// <summary>
    /// Two parallel east-west lines, each with two points, 0.0009 degrees of latitude apart.
    /// </summary>
    private static readonly LineString[] Linhas =
    {
        new(new[] { new Coordinate(-47.65, -22.72), new Coordinate(-47.64, -22.72) }),
        new(new[] { new Coordinate(-47.65, -22.7209), new Coordinate(-47.64, -22.7209) }),
    };

    /// <summary>
    /// The shp path must be in the queue when ComandoCarregarShp runs and the dbf path when
    /// ComandoCarregarDbf runs, so queueing and tapping alternate.
    /// </summary>
    private static void Escolher(AplicativoEmTeste app, string shp, string dbf)
    {
        app.Caminhos.Enqueue(shp);
        app.Tocar("ComandoCarregarShp");
        app.Caminhos.Enqueue(dbf);
        app.Tocar("ComandoCarregarDbf");
    }

    [Fact]
    public void ImportarShapefile_PoligonoViraBordadura_LinhasViramLinhasGuia()
    {
        var (app, navegacao) = AbrirNavegacao();
        var talhao = CriarShapefile("talhao", Talhao);
        var linhas = CriarShapefile("linhas", Linhas);

        // Choosing a matching shp/dbf pair shows the shp name and enables the import flag before
        // any import command is tapped.
        Escolher(app, talhao, Path.ChangeExtension(talhao, "dbf"));
        Assert.Equal("talhao.shp", navegacao.NomeShpFile);
        Assert.True(navegacao.CarregarShapeImportadoBoolean);
        app.Tocar("ComandoCarregarBordaduraImportada");
        Escolher(app, linhas, Path.ChangeExtension(linhas, "dbf"));
        app.Tocar("ComandoCarregarLinhasImportadas");

        // The bordadura keeps all four ring points; point 2 comes from Coordinate(-47.64, -22.73),
        // so latitude is read from Y and longitude from X.
        var bordadura = app.Maquina.ControladorVeiculo.Bordadura.Positions;
        Assert.Equal(4, bordadura.Length);
        Assert.Equal((-22.73, -47.64), (bordadura[2].Latitude.Value, bordadura[2].Longitude.Value));
        // The second point of each guide line keeps the latitude of its source line, in file
        // order.
        Assert.Equal(new[] { -22.72, -22.7209 }, app.Maquina.ControladorVeiculo.LinhasGuia.Select(l => l.Positions[1].Latitude.Value));
        // A completed import clears the shown name and the flag, and no dialog is raised.
        Assert.Equal(string.Empty, navegacao.NomeShpFile);
        Assert.False(navegacao.CarregarShapeImportadoBoolean);
        Assert.Empty(app.Dialogo.Mostradas);
    }

    /// <summary>
    /// Rows cover a dbf with another base name, an upper-case SHP extension and a base name holding
    /// a dot; each pair must leave the flag off and import nothing, while the chosen shp name is
    /// still shown.
    /// </summary>
    [Theory]
    [InlineData("talhao.shp", "campo.dbf")]
    [InlineData("talhao.SHP", "talhao.dbf")]
    [InlineData("talhao.v2.shp", "talhao.v2.dbf")]
    public void ImportarShapefile_ParForaDoPadraoNaoHabilitaNemImporta(string shp, string dbf)
    {
        var (app, navegacao) = AbrirNavegacao();
        var original = CriarShapefile("talhao", Talhao);
        var pasta = Directory.CreateTempSubdirectory().FullName;
        // The copies give the pair the names under test while keeping valid shapefile content.
        File.Copy(original, Path.Combine(pasta, shp));
        File.Copy(Path.ChangeExtension(original, "dbf"), Path.Combine(pasta, dbf));

        Escolher(app, Path.Combine(pasta, shp), Path.Combine(pasta, dbf));
        app.Tocar("ComandoCarregarBordaduraImportada");

        Assert.False(navegacao.CarregarShapeImportadoBoolean);
        Assert.Null(app.Maquina.ControladorVeiculo.Bordadura);
        Assert.Equal(shp, navegacao.NomeShpFile);
    }

    [Fact]
    public void ImportarShapefile_TipoErradoMostraAMensagem()
    {
        var (app, _) = AbrirNavegacao();
        var talhao = CriarShapefile("talhao", Talhao);
        var linhas = CriarShapefile("linhas", Linhas);

        // A polygon file is loaded as lines and a line file as bordadura; each mismatch raises its
        // own message, in that order, and nothing is stored.
        Escolher(app, talhao, Path.ChangeExtension(talhao, "dbf"));
        app.Tocar("ComandoCarregarLinhasImportadas");
        Escolher(app, linhas, Path.ChangeExtension(linhas, "dbf"));
        app.Tocar("ComandoCarregarBordaduraImportada");

        Assert.Equal(new[] { "Erro: O Arquivo selecionado não são linhas", "Erro: O Arquivo selecionado não é um poligono" },
            app.Dialogo.Mostradas);
        Assert.Null(app.Maquina.ControladorVeiculo.Bordadura);
        Assert.Empty(app.Maquina.ControladorVeiculo.LinhasGuia);
    }
}
