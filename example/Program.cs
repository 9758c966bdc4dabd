using System;
using ClassLibraryGeymir;
using MySql.Data.MySqlClient;

// Dæmi um notkun safnsins: skjalamyndari, afhending frá honum og kassi í henni, með auðkennum sínum.
// Keyrsla (úr rót geymslunnar, eftir start.sh): dotnet run --project example
class Program
{
    static void Main()
    {
        const string strNotandi = "daemi";

        // Vörslustofnunin sem varðveitir gögnin. Safnið les vörslustofnanir en stofnar þær ekki, svo hér er það gert beint.
        const string strTengistrengur = "server=localhost;user id=geymir;Password=geymir;database=geymsluskrá;character set=utf8";
        object oID = MySqlHelper.ExecuteScalar(strTengistrengur, "SELECT id FROM vörslustofnanir WHERE auðkenni='DS'");
        int iVörslustofnun = oID != null ? Convert.ToInt32(oID) : Convert.ToInt32(MySqlHelper.ExecuteScalar(strTengistrengur,
            "INSERT INTO vörslustofnanir (auðkenni, opinbert_heiti) VALUES ('DS', 'Dæmisafnið'); SELECT LAST_INSERT_ID();"));

        // Skjalamyndari: fær næsta lausa auðkenni (4 tölustafir) þegar hann er vistaður
        cSkjalamyndari skjalamyndari = new cSkjalamyndari();
        skjalamyndari.Heiti = "Ungmennafélagið Dæmi";
        skjalamyndari.AuðkenniVörslustofnunar = "DS";
        skjalamyndari.Vista(strNotandi);
        Console.WriteLine("Skjalamyndari: " + skjalamyndari.Auðkenni + "  " + skjalamyndari.Heiti);

        // Afhending frá skjalamyndaranum á þessu ári: næsta afhendingarnúmer ársins
        cSkráning afhending = new cSkráning();
        afhending.Nýskrá(iVörslustofnun, skjalamyndari.ID, 0);
        afhending.AfhendingarOgTilfærslur = DateTime.Now.Year.ToString();
        afhending.Auðkenni = afhending.AuðkenniBúaTil("");
        afhending.Vista(strNotandi, "");
        Console.WriteLine("Afhending:     " + afhending.Auðkenni);

        // Kassi í afhendingunni, undir yfirskjalaflokki og skjalaflokki; hvert stig fær auðkenni af heiti sínu
        cSkráning yfir = Barn(afhending, "Ungmennafélagið Dæmi - skjöl", strNotandi);
        cSkráning flokkur = Barn(yfir, "Fundargerðir - bækur", strNotandi);
        cSkráning kassi = Barn(flokkur, "Kassi 1", strNotandi);
        Console.WriteLine("Kassi:         " + kassi.Auðkenni);

        // Hilla í geymslunni (hús, herbergi, hilluröð, hilla) og kassinn settur á hana
        cStaðsetning hilla = new cStaðsetning { Hús = "01", Herbergi = "002", HilluröðSvæði = "003", HillaBretti = "0004", Hillumetrar = "10" };
        hilla.VörslustofnunID = iVörslustofnun;
        hilla.AuðkenniBúaTil();
        hilla.Vista(strNotandi);
        hilla.Skráning_Add(kassi.ID);
        Console.WriteLine("Hilla kassans: " + cStaðsetning.sækjaStaðsetningastreng(kassi.ID));
    }

    static cSkráning Barn(cSkráning foreldri, string strHeiti, string strNotandi)
    {
        cSkráning barn = new cSkráning();
        barn.Nýskrá(0, 0, foreldri.ID);
        barn.Heiti = strHeiti;
        barn.Auðkenni = barn.AuðkenniBúaTil(foreldri.Auðkenni);
        barn.Vista(strNotandi, "");
        return barn;
    }
}
