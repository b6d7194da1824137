using System;
using System.Linq;
using Codecrete.SwissQRBill.Generator;

public class SwissQrService : ISwissQrService
{
	private const string DummyQrReference = "210000000003139471430009017";

	public bool IsQrIban(string iban)
	{
		// QR-IBAN zeichnet sich dadurch aus, dass die ersten 5 Ziffern im Bereich 30000–31999 liegen
		string normalizedIban = NormalizeIban(iban);
		if (!normalizedIban.StartsWith("CH") && !normalizedIban.StartsWith("LI")) return false;
		if (string.IsNullOrEmpty(normalizedIban) || normalizedIban.Length < 9) return false;
		// Characters 5 to 9 follow the country code and IBAN check digits. The length check above
		// ensures Substring has 9 characters to work with.
		var sub = normalizedIban.Substring(4, 5);
		if (int.TryParse(sub, out int n))
		{
			return n >= 30000 && n <= 31999;
		}
		return false;
	}

	public string BuildReference(string creditorIban, string orderNoOrId, DateTime createdOnUtc, int customerId)
	{
		return IsQrIban(creditorIban)
			? BuildQrReference(orderNoOrId)
			: BuildRfReference(orderNoOrId, createdOnUtc, customerId);
	}

	public bool ValidateCreditor(
		string currency,
		string account,
		string name,
		string street,
		string houseNo,
		string postal,
		string town,
		string country,
		out string error)
	{
		error = string.Empty;

		currency = (currency ?? string.Empty).Trim().ToUpperInvariant();
		if (currency != "CHF" && currency != "EUR")
		{
			error = "Currency must be CHF or EUR.";
			return false;
		}

		if (string.IsNullOrWhiteSpace(account)) { error = "Missing Account."; return false; }
		if (string.IsNullOrWhiteSpace(name)) { error = "Missing CreditorName."; return false; }
		if (string.IsNullOrWhiteSpace(street)) { error = "Missing CreditorStreet."; return false; }
		if (string.IsNullOrWhiteSpace(postal)) { error = "Missing CreditorPostalCode."; return false; }
		if (string.IsNullOrWhiteSpace(town)) { error = "Missing CreditorTown."; return false; }
		if (string.IsNullOrWhiteSpace(country)) { error = "Missing CreditorCountry."; return false; }

		var cc = country.Trim().ToUpperInvariant();
		if (cc != "CH" && cc != "LI")
		{
			error = "CreditorCountry must be CH or LI (was: " + cc + ").";
			return false;
		}

		// Prüfe Validität der QR-Daten durch einen Testdurchlauf
		try
		{
			var bill = new Bill
			{
				Account = NormalizeIban(account),
				Currency = currency,
				Amount = 0.01M, // dummy
				Creditor = new Address
				{
					Name = name.Trim(),
					Street = street.Trim(),
					HouseNo = (houseNo ?? string.Empty).Trim(),
					PostalCode = postal.Trim(),
					Town = town.Trim(),
					CountryCode = cc
				},
				Debtor = new Address
				{
					// Dummy Debtor
					Name = "Test",
					Street = "Test",
					HouseNo = "1",
					PostalCode = "8000",
					Town = "Zuerich",
					CountryCode = "CH"
				},
				Format = new BillFormat
				{
					Language = Language.DE,
					GraphicsFormat = GraphicsFormat.SVG,
					OutputSize = OutputSize.QrBillOnly
				}

			};

			// A QR-IBAN requires a 27-digit QR reference, so the dummy is set for this trial only.
			// Other IBANs are tested without a reference.
			if (IsQrIban(bill.Account))
				bill.Reference = DummyQrReference;
			else
				bill.Reference = null;

			// Generate throws on invalid bill data, and its message is passed back as the error.
			QRBill.Generate(bill);
			return true;
		}
		catch (Exception ex)
		{
			error = ex.Message;
			return false;
		}
	}
	private static string NormalizeIban(string iban)
		=> (iban ?? string.Empty).Replace(" ", string.Empty).Replace("\t", string.Empty).Trim().ToUpperInvariant();

	private static string BuildQrReference(string orderNoOrId)
	{
		// QR-Reference: 27 Ziffern inkl. Prüfziffer (Mod10)
		// Format: 26 Stellen Basis + 1 Stelle Prüfziffer
		var digits = new string((orderNoOrId ?? string.Empty).Where(char.IsDigit).ToArray());
		// Without digits, the reference becomes 26 zeros plus check digit 0.
		if (string.IsNullOrEmpty(digits))
			digits = "0";

		// In QR-Reference dürfen max. 26 Stellen sein (ohne Prüfziffer)
		// Falls länger: nimm die letzten 26.
		if (digits.Length > 26)
			digits = digits.Substring(digits.Length - 26);

		// links mit 0 auffüllen auf 26
		digits = digits.PadLeft(26, '0');

		// Mod10 Prüfziffer
		var check = Mod10RecursiveCheckDigit(digits);

		return digits + check;
	}

	private static int Mod10RecursiveCheckDigit(string digits)
	{
		// Mod10 rekursiv
		int[] table = { 0, 9, 4, 6, 8, 2, 7, 1, 3, 5 };

		int carry = 0;
		foreach (var ch in digits)
		{
			var d = ch - '0';
			// The carry is chained through every digit, so the digit order changes the result. An
			// all-zero string keeps carry at 0.
			carry = table[(carry + d) % 10];
		}
		return (10 - carry) % 10;
	}

	// ISO 11649
	private static string BuildRfReference(string orderNoOrId, DateTime createdOnUtc, int customerId)
	{
		// Basis: ALBELIO-Order + Datum + CustomerId (gekürzt, Ziffern)
		// RF erlaubt alphanumerisch, wir nehmen Ziffern -> einfacher/robuster für Scanner/Banken.
		var baseRefRaw =
			ExtractDigits(orderNoOrId) +
			createdOnUtc.ToString("yyyyMMdd") +
			customerId.ToString();

		if (string.IsNullOrEmpty(baseRefRaw)) baseRefRaw = "0";

		// RF Creditor Reference max 25 Zeichen. Wir nehmen 21 als Basis und hängen RF + 2 Prüfziffern an.
		if (baseRefRaw.Length > 21)
			baseRefRaw = baseRefRaw.Substring(baseRefRaw.Length - 21);

		// At most 21 digits plus "RF" and two check digits keeps the reference within 25
		// characters.
		var check = ComputeRfCheckDigits(baseRefRaw);
		return "RF" + check + baseRefRaw;
	}

	/// <summary>
	/// For example, base "1" becomes "1RF00", then "1271500", which is 24 mod 97. That gives check
	/// 74 and the reference "RF741".
	/// </summary>
	private static string ComputeRfCheckDigits(string baseRef)
	{
		// ISO 11649: RF = "RF" + 2 Check digits, nach Mod-97 Algorithmus auf dem
		// String BaseRef + "RF00" → konvertiere Buchstaben in Ziffern (A=10..Z=35),
		// berechne Mod 97, Prüfziffer = 98 - (Mod)
		string s = baseRef + "RF00";
		// Letters expand to two digits (A=10..Z=35), so twice the length is room enough.
		System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length * 2);
		foreach (var ch in s)
		{
			if (char.IsDigit(ch)) sb.Append(ch);
			else if (char.IsLetter(ch)) sb.Append((char.ToUpperInvariant(ch) - 'A' + 10).ToString());
		}

		int mod = 0;
		foreach (var ch in sb.ToString())
		{
			int d = ch - '0';
			// Taking mod 97 after each digit keeps the value below 970, so a long digit string
			// never overflows an int.
			mod = (mod * 10 + d) % 97;
		}

		// mod is 0..96, so check is 2..98 and "00" always yields exactly two digits.
		int check = 98 - mod;
		return check.ToString("00");
	}

	private static string ExtractDigits(string s)
		=> new string((s ?? string.Empty).Where(char.IsDigit).ToArray());
}
