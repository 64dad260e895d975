/*
 * Stand-in for the KT device driver KTCommPIx64.dll / KTCommPIx32.dll (vendor library, not
 * available here), used by 008 KTSPPSCM2 through CKTWIN64 / CKTWIN32.
 * It is a simulated KT controller in process: holding-register and coil memory, the device id
 * registers 1-4 and the unlock handshake on register 5. Unwritten memory reads 0xFFFF, like
 * erased EEPROM. Reads return 0 on success, writes 1 (the driver's contract), -2 for an
 * address outside the memory.
 * Built on Linux by 008_IXRIRIO/KTSPPSCM2.csproj; elsewhere, e.g.
 *   gcc -shared -o KTCommPIx64.dll KTCommPI.c
 */
#include <stdint.h>
#include <string.h>

#ifdef _WIN32
#define KTAPI __declspec(dllexport)
#else
#define KTAPI __attribute__((visibility("default")))
#endif

#define KT_MEMORY 65536u
#define KT_COMMAND_REGISTER 5
#define KT_KEY 0x1732
#define KT_UNLOCK_OFFLINE 0x43
#define KT_UNLOCKED_OFFLINE 0x61
#define KT_RESTART 0x02

static uint16_t s_registers[KT_MEMORY];
static uint16_t s_coils[KT_MEMORY];
static int s_bStarted, s_bConnected, s_bKeyWritten, s_bKeyCodeWrong;

/* The controller as it comes up: type 5578, firmware 2.50, hardware variant 1. */
static void start(void)
{
	if (s_bStarted)
		return;
	memset(s_registers, 0xFF, sizeof s_registers);
	s_registers[1] = 5578;
	s_registers[2] = 0;
	s_registers[3] = 250;
	s_registers[4] = 1;
	s_registers[KT_COMMAND_REGISTER] = 0;
	s_bStarted = 1;
}

static void restart(void)
{
	s_bKeyWritten = 0;
	s_registers[KT_COMMAND_REGISTER] = 0;
}

static int inMemory(uint32_t a_nStart, uint32_t a_nLength)
{
	return (uint64_t)a_nStart + a_nLength <= KT_MEMORY;
}

/* Register 5 takes the key first, then one command; the offline unlock is answered with 0x61.
   A command without the key and writes to the id registers are ignored. */
static void writeRegister(uint32_t a_nRegister, uint16_t a_usValue)
{
	if (a_nRegister >= 1 && a_nRegister <= 4)
		return;
	if (a_nRegister != KT_COMMAND_REGISTER) {
		s_registers[a_nRegister] = a_usValue;
		return;
	}
	if (a_usValue == KT_KEY) {
		s_bKeyWritten = 1;
		s_registers[a_nRegister] = a_usValue;
		return;
	}
	if (!s_bKeyWritten)
		return;
	s_bKeyWritten = 0;
	if (a_usValue == KT_RESTART)
		restart();
	else
		s_registers[a_nRegister] = (a_usValue == KT_UNLOCK_OFFLINE) ? KT_UNLOCKED_OFFLINE : a_usValue;
}

static int equals(const uint16_t *a_text, const char *a_ascii)
{
	while (*a_text && *a_text == (uint16_t)*a_ascii) {
		a_text++;
		a_ascii++;
	}
	return *a_text == 0 && *a_ascii == 0;
}

/* Names and values come as UTF-16. Only the key code matters to the device. */
KTAPI void KTCommSetCommunicationParameter(const uint16_t *a_name, const uint16_t *a_value)
{
	if (a_name && a_value && equals(a_name, "KeyCode"))
		s_bKeyCodeWrong = !equals(a_value, "1732");
}

/* 0 = connected, 6 = the device refuses the key code. */
KTAPI int KTCommPIConnectToDevice(void)
{
	start();
	if (s_bKeyCodeWrong)
		return 6;
	s_bConnected = 1;
	return 0;
}

KTAPI int KTCommPIIsDeviceConnected(void)
{
	return s_bConnected;
}

KTAPI void KTCommPIDisconnectFromDevice(void)
{
	s_bConnected = 0;
	s_bKeyWritten = 0;
}

KTAPI int KTCommPIReadHRBlock(uint32_t a_nStart, uint32_t a_nLength, uint16_t *a_data)
{
	start();
	if (!inMemory(a_nStart, a_nLength))
		return -2;
	memcpy(a_data, s_registers + a_nStart, a_nLength * sizeof(uint16_t));
	return 0;
}

KTAPI int KTCommPIWriteHRBlock(uint32_t a_nStart, uint32_t a_nLength, uint16_t *a_data)
{
	uint32_t i;
	start();
	if (!inMemory(a_nStart, a_nLength))
		return -2;
	for (i = 0; i < a_nLength; i++)
		writeRegister(a_nStart + i, a_data[i]);
	return 1;
}

KTAPI int KTCommPIReadCoilBlock(uint32_t a_nStart, uint32_t a_nLength, uint16_t *a_data)
{
	start();
	if (!inMemory(a_nStart, a_nLength))
		return -2;
	memcpy(a_data, s_coils + a_nStart, a_nLength * sizeof(uint16_t));
	return 0;
}

KTAPI int KTCommPIWriteCoilBlock(uint32_t a_nStart, uint32_t a_nLength, uint16_t *a_data)
{
	uint32_t i;
	start();
	if (!inMemory(a_nStart, a_nLength))
		return -2;
	for (i = 0; i < a_nLength; i++)
		s_coils[a_nStart + i] = a_data[i] ? 1 : 0;
	return 1;
}

/* Restarts the controller: memory is kept, a pending key or command is dropped. */
KTAPI int KTCommPIResetRegler(void)
{
	start();
	restart();
	return 0;
}
