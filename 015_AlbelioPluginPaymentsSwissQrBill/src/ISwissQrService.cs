/*
 * Declares the Swiss QR operations: QR-IBAN detection, building a reference from an IBAN, order
 * number, date and customer id, and per-currency creditor validation that reports errors through
 * an out parameter.
 */
using System;

public interface ISwissQrService
{
    bool IsQrIban(string iban);
    string BuildReference(string creditorIban, string orderNoOrId, DateTime createdOnUtc, int customerId);
    bool ValidateCreditor(
                  string currency,
                  string account,
                  string name,
                  string street,
                  string houseNo,
                  string postal,
                  string town,
                  string country,
                  out string error);
}
