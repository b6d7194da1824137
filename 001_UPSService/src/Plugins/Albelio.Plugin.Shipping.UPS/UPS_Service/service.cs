namespace UPSRate {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class PromotionalDiscountInformationType {
        
        private string promoCodeField;
        
        private string promoAliasCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string PromoCode {
            get {
                return this.promoCodeField;
            }
            set {
                this.promoCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string PromoAliasCode {
            get {
                return this.promoAliasCodeField;
            }
            set {
                this.promoAliasCodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class InvoiceLineTotalType {
        
        private string currencyCodeField;
        
        private string monetaryValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MonetaryValue {
            get {
                return this.monetaryValueField;
            }
            set {
                this.monetaryValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipmentRatingOptionsType {
        
        private string negotiatedRatesIndicatorField;
        
        private string fRSShipmentIndicatorField;
        
        private string rateChartIndicatorField;
        
        private string userLevelDiscountIndicatorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string NegotiatedRatesIndicator {
            get {
                return this.negotiatedRatesIndicatorField;
            }
            set {
                this.negotiatedRatesIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string FRSShipmentIndicator {
            get {
                return this.fRSShipmentIndicatorField;
            }
            set {
                this.fRSShipmentIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string RateChartIndicator {
            get {
                return this.rateChartIndicatorField;
            }
            set {
                this.rateChartIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string UserLevelDiscountIndicator {
            get {
                return this.userLevelDiscountIndicatorField;
            }
            set {
                this.userLevelDiscountIndicatorField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ReturnServiceType {
        
        private string codeField;
        
        private string descriptionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ImportControlType {
        
        private string codeField;
        
        private string descriptionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class RestrictedArticlesType {
        
        private string alcoholicBeveragesIndicatorField;
        
        private string diagnosticSpecimensIndicatorField;
        
        private string perishablesIndicatorField;
        
        private string plantsIndicatorField;
        
        private string seedsIndicatorField;
        
        private string specialExceptionsIndicatorField;
        
        private string tobaccoIndicatorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AlcoholicBeveragesIndicator {
            get {
                return this.alcoholicBeveragesIndicatorField;
            }
            set {
                this.alcoholicBeveragesIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DiagnosticSpecimensIndicator {
            get {
                return this.diagnosticSpecimensIndicatorField;
            }
            set {
                this.diagnosticSpecimensIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string PerishablesIndicator {
            get {
                return this.perishablesIndicatorField;
            }
            set {
                this.perishablesIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string PlantsIndicator {
            get {
                return this.plantsIndicatorField;
            }
            set {
                this.plantsIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string SeedsIndicator {
            get {
                return this.seedsIndicatorField;
            }
            set {
                this.seedsIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string SpecialExceptionsIndicator {
            get {
                return this.specialExceptionsIndicatorField;
            }
            set {
                this.specialExceptionsIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string TobaccoIndicator {
            get {
                return this.tobaccoIndicatorField;
            }
            set {
                this.tobaccoIndicatorField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class DeliveryOptionsType {
        
        private string liftGateAtDeliveryIndicatorField;
        
        private string dropOffAtUPSFacilityIndicatorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string LiftGateAtDeliveryIndicator {
            get {
                return this.liftGateAtDeliveryIndicatorField;
            }
            set {
                this.liftGateAtDeliveryIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DropOffAtUPSFacilityIndicator {
            get {
                return this.dropOffAtUPSFacilityIndicatorField;
            }
            set {
                this.dropOffAtUPSFacilityIndicatorField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class PickupOptionsType {
        
        private string liftGateAtPickupIndicatorField;
        
        private string holdForPickupIndicatorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string LiftGateAtPickupIndicator {
            get {
                return this.liftGateAtPickupIndicatorField;
            }
            set {
                this.liftGateAtPickupIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string HoldForPickupIndicator {
            get {
                return this.holdForPickupIndicatorField;
            }
            set {
                this.holdForPickupIndicatorField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipmentServiceOptionsAccessPointCODType {
        
        private string currencyCodeField;
        
        private string monetaryValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MonetaryValue {
            get {
                return this.monetaryValueField;
            }
            set {
                this.monetaryValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipmentServiceOptionsType {
        
        private string saturdayPickupIndicatorField;
        
        private string saturdayDeliveryIndicatorField;
        
        private ShipmentServiceOptionsAccessPointCODType accessPointCODField;
        
        private string deliverToAddresseeOnlyIndicatorField;
        
        private string directDeliveryOnlyIndicatorField;
        
        private CODType cODField;
        
        private DeliveryConfirmationType deliveryConfirmationField;
        
        private string returnOfDocumentIndicatorField;
        
        private string uPScarbonneutralIndicatorField;
        
        private string certificateOfOriginIndicatorField;
        
        private PickupOptionsType pickupOptionsField;
        
        private DeliveryOptionsType deliveryOptionsField;
        
        private RestrictedArticlesType restrictedArticlesField;
        
        private string shipperExportDeclarationIndicatorField;
        
        private string commercialInvoiceRemovalIndicatorField;
        
        private ImportControlType importControlField;
        
        private ReturnServiceType returnServiceField;
        
        private string sDLShipmentIndicatorField;
        
        private string ePRAIndicatorField;
        
        private string insideDeliveryField;
        
        private string itemDisposalIndicatorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string SaturdayPickupIndicator {
            get {
                return this.saturdayPickupIndicatorField;
            }
            set {
                this.saturdayPickupIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string SaturdayDeliveryIndicator {
            get {
                return this.saturdayDeliveryIndicatorField;
            }
            set {
                this.saturdayDeliveryIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ShipmentServiceOptionsAccessPointCODType AccessPointCOD {
            get {
                return this.accessPointCODField;
            }
            set {
                this.accessPointCODField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string DeliverToAddresseeOnlyIndicator {
            get {
                return this.deliverToAddresseeOnlyIndicatorField;
            }
            set {
                this.deliverToAddresseeOnlyIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string DirectDeliveryOnlyIndicator {
            get {
                return this.directDeliveryOnlyIndicatorField;
            }
            set {
                this.directDeliveryOnlyIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public CODType COD {
            get {
                return this.cODField;
            }
            set {
                this.cODField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public DeliveryConfirmationType DeliveryConfirmation {
            get {
                return this.deliveryConfirmationField;
            }
            set {
                this.deliveryConfirmationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string ReturnOfDocumentIndicator {
            get {
                return this.returnOfDocumentIndicatorField;
            }
            set {
                this.returnOfDocumentIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string UPScarbonneutralIndicator {
            get {
                return this.uPScarbonneutralIndicatorField;
            }
            set {
                this.uPScarbonneutralIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string CertificateOfOriginIndicator {
            get {
                return this.certificateOfOriginIndicatorField;
            }
            set {
                this.certificateOfOriginIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public PickupOptionsType PickupOptions {
            get {
                return this.pickupOptionsField;
            }
            set {
                this.pickupOptionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public DeliveryOptionsType DeliveryOptions {
            get {
                return this.deliveryOptionsField;
            }
            set {
                this.deliveryOptionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public RestrictedArticlesType RestrictedArticles {
            get {
                return this.restrictedArticlesField;
            }
            set {
                this.restrictedArticlesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string ShipperExportDeclarationIndicator {
            get {
                return this.shipperExportDeclarationIndicatorField;
            }
            set {
                this.shipperExportDeclarationIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string CommercialInvoiceRemovalIndicator {
            get {
                return this.commercialInvoiceRemovalIndicatorField;
            }
            set {
                this.commercialInvoiceRemovalIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public ImportControlType ImportControl {
            get {
                return this.importControlField;
            }
            set {
                this.importControlField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public ReturnServiceType ReturnService {
            get {
                return this.returnServiceField;
            }
            set {
                this.returnServiceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string SDLShipmentIndicator {
            get {
                return this.sDLShipmentIndicatorField;
            }
            set {
                this.sDLShipmentIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string EPRAIndicator {
            get {
                return this.ePRAIndicatorField;
            }
            set {
                this.ePRAIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string InsideDelivery {
            get {
                return this.insideDeliveryField;
            }
            set {
                this.insideDeliveryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string ItemDisposalIndicator {
            get {
                return this.itemDisposalIndicatorField;
            }
            set {
                this.itemDisposalIndicatorField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class CODType {
        
        private string cODFundsCodeField;
        
        private CODAmountType cODAmountField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CODFundsCode {
            get {
                return this.cODFundsCodeField;
            }
            set {
                this.cODFundsCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public CODAmountType CODAmount {
            get {
                return this.cODAmountField;
            }
            set {
                this.cODAmountField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class CODAmountType {
        
        private string currencyCodeField;
        
        private string monetaryValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MonetaryValue {
            get {
                return this.monetaryValueField;
            }
            set {
                this.monetaryValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class DeliveryConfirmationType {
        
        private string dCISTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string DCISType {
            get {
                return this.dCISTypeField;
            }
            set {
                this.dCISTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class DryIceWeightType {
        
        private CodeDescriptionType unitOfMeasurementField;
        
        private string weightField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CodeDescriptionType UnitOfMeasurement {
            get {
                return this.unitOfMeasurementField;
            }
            set {
                this.unitOfMeasurementField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Weight {
            get {
                return this.weightField;
            }
            set {
                this.weightField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class DryIceType {
        
        private string regulationSetField;
        
        private DryIceWeightType dryIceWeightField;
        
        private string medicalUseIndicatorField;
        
        private string auditRequiredField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string RegulationSet {
            get {
                return this.regulationSetField;
            }
            set {
                this.regulationSetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DryIceWeightType DryIceWeight {
            get {
                return this.dryIceWeightField;
            }
            set {
                this.dryIceWeightField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string MedicalUseIndicator {
            get {
                return this.medicalUseIndicatorField;
            }
            set {
                this.medicalUseIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string AuditRequired {
            get {
                return this.auditRequiredField;
            }
            set {
                this.auditRequiredField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class HazMatChemicalRecordType {
        
        private string chemicalRecordIdentifierField;
        
        private string classDivisionNumberField;
        
        private string iDNumberField;
        
        private string transportationModeField;
        
        private string regulationSetField;
        
        private string emergencyPhoneField;
        
        private string emergencyContactField;
        
        private string reportableQuantityField;
        
        private string subRiskClassField;
        
        private string packagingGroupTypeField;
        
        private string quantityField;
        
        private string uOMField;
        
        private string packagingInstructionCodeField;
        
        private string properShippingNameField;
        
        private string technicalNameField;
        
        private string additionalDescriptionField;
        
        private string packagingTypeField;
        
        private string hazardLabelRequiredField;
        
        private string packagingTypeQuantityField;
        
        private string commodityRegulatedLevelCodeField;
        
        private string transportCategoryField;
        
        private string tunnelRestrictionCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ChemicalRecordIdentifier {
            get {
                return this.chemicalRecordIdentifierField;
            }
            set {
                this.chemicalRecordIdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ClassDivisionNumber {
            get {
                return this.classDivisionNumberField;
            }
            set {
                this.classDivisionNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string IDNumber {
            get {
                return this.iDNumberField;
            }
            set {
                this.iDNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string TransportationMode {
            get {
                return this.transportationModeField;
            }
            set {
                this.transportationModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string RegulationSet {
            get {
                return this.regulationSetField;
            }
            set {
                this.regulationSetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string EmergencyPhone {
            get {
                return this.emergencyPhoneField;
            }
            set {
                this.emergencyPhoneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string EmergencyContact {
            get {
                return this.emergencyContactField;
            }
            set {
                this.emergencyContactField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string ReportableQuantity {
            get {
                return this.reportableQuantityField;
            }
            set {
                this.reportableQuantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string SubRiskClass {
            get {
                return this.subRiskClassField;
            }
            set {
                this.subRiskClassField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string PackagingGroupType {
            get {
                return this.packagingGroupTypeField;
            }
            set {
                this.packagingGroupTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string Quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string UOM {
            get {
                return this.uOMField;
            }
            set {
                this.uOMField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string PackagingInstructionCode {
            get {
                return this.packagingInstructionCodeField;
            }
            set {
                this.packagingInstructionCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string ProperShippingName {
            get {
                return this.properShippingNameField;
            }
            set {
                this.properShippingNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string TechnicalName {
            get {
                return this.technicalNameField;
            }
            set {
                this.technicalNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string AdditionalDescription {
            get {
                return this.additionalDescriptionField;
            }
            set {
                this.additionalDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string PackagingType {
            get {
                return this.packagingTypeField;
            }
            set {
                this.packagingTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string HazardLabelRequired {
            get {
                return this.hazardLabelRequiredField;
            }
            set {
                this.hazardLabelRequiredField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string PackagingTypeQuantity {
            get {
                return this.packagingTypeQuantityField;
            }
            set {
                this.packagingTypeQuantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string CommodityRegulatedLevelCode {
            get {
                return this.commodityRegulatedLevelCodeField;
            }
            set {
                this.commodityRegulatedLevelCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string TransportCategory {
            get {
                return this.transportCategoryField;
            }
            set {
                this.transportCategoryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string TunnelRestrictionCode {
            get {
                return this.tunnelRestrictionCodeField;
            }
            set {
                this.tunnelRestrictionCodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class HazMatType {
        
        private string packageIdentifierField;
        
        private string qValueField;
        
        private string overPackedIndicatorField;
        
        private string allPackedInOneIndicatorField;
        
        private HazMatChemicalRecordType[] hazMatChemicalRecordField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string PackageIdentifier {
            get {
                return this.packageIdentifierField;
            }
            set {
                this.packageIdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string QValue {
            get {
                return this.qValueField;
            }
            set {
                this.qValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string OverPackedIndicator {
            get {
                return this.overPackedIndicatorField;
            }
            set {
                this.overPackedIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string AllPackedInOneIndicator {
            get {
                return this.allPackedInOneIndicatorField;
            }
            set {
                this.allPackedInOneIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("HazMatChemicalRecord", Order=4)]
        public HazMatChemicalRecordType[] HazMatChemicalRecord {
            get {
                return this.hazMatChemicalRecordField;
            }
            set {
                this.hazMatChemicalRecordField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class InsuranceValueType {
        
        private string currencyCodeField;
        
        private string monetaryValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MonetaryValue {
            get {
                return this.monetaryValueField;
            }
            set {
                this.monetaryValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class InsuranceType {
        
        private InsuranceValueType basicFlexibleParcelIndicatorField;
        
        private InsuranceValueType extendedFlexibleParcelIndicatorField;
        
        private InsuranceValueType timeInTransitFlexibleParcelIndicatorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public InsuranceValueType BasicFlexibleParcelIndicator {
            get {
                return this.basicFlexibleParcelIndicatorField;
            }
            set {
                this.basicFlexibleParcelIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public InsuranceValueType ExtendedFlexibleParcelIndicator {
            get {
                return this.extendedFlexibleParcelIndicatorField;
            }
            set {
                this.extendedFlexibleParcelIndicatorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public InsuranceValueType TimeInTransitFlexibleParcelIndicator {
            get {
                return this.timeInTransitFlexibleParcelIndicatorField;
            }
            set {
                this.timeInTransitFlexibleParcelIndicatorField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class ShipperDeclaredValueType {
        
        private string currencyCodeField;
        
        private string monetaryValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MonetaryValue {
            get {
                return this.monetaryValueField;
            }
            set {
                this.monetaryValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ups.com/XMLSchema/XOLTWS/Rate/v1.1")]
    public partial class InsuredValueType {
        
        private string currencyCodeField;
        
        private string monetaryValueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CurrencyCode {
            get {
                return this.currencyCodeField;
            }
            set {
                this.currencyCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MonetaryValue {
            get {
                return this.monetaryValueField;
            }
            set {
                this.monetaryValueField = value;
            }
        }
    }
}
