global using ValroLio.Mobile.Core.Validation;
global using ValroLio.Mobile.Core.Validation.Interfaces;
global using ValroLio.Mobile.Core.Validation.Rules;
