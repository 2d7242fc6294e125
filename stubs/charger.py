#!/usr/bin/env python3
"""Stand-in for the battery charger, a device these machines lack.

It opens a pseudo-terminal in raw mode, links its slave at /dev/ttyUSB9 (or --port PATH) and
answers the program's commands, each ending in CR LF:
  DWNL               sends its memory (the log file given) in chunks, as a serial line would;
  REST               erases its records: header and trailer stay, the charge counter reads 00000;
  RQDT mmHHddMMyy    sets its clock;
  TIME               replies with its clock and its firmware, read from the memory's trailer.
Each command it gets is logged to stderr.
"""
import argparse, datetime, os, pty, select, signal, sys, time, tty

# Code after END: (header length, charge counter offset from END, firmware offset, its length)
FAMILIES = {'BA': (5, 8, 14, 6), 'BB': (5, 8, 14, 6), 'BD': (5, 8, 14, 6), 'BE': (5, 8, 14, 6),
            'BF': (5, 8, 14, 6), 'AG': (6, 6, 13, 5), 'AD': (6, 6, 13, 5), 'AA': (7, 6, 12, 5),
            'VL': (7, 6, 12, 5), 'AE': (7, 6, 13, 4)}


def main():
    ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    ap.add_argument('memory', help='log file: the exact text the charger sends on a download')
    ap.add_argument('--port', default='/dev/ttyUSB9')
    a = ap.parse_args()
    memory = open(a.memory, 'rb').read().decode('latin-1')
    end = memory.index('END')
    header, counter, fw_at, fw_len = FAMILIES[memory[end + 3:end + 5]]
    if memory[end + 3:end + 5] == 'VL' and memory[end + 13] != '2':
        fw_at, fw_len = 13, 4           # NE244
    firmware = memory[end + fw_at:end + fw_at + fw_len]
    clock = datetime.timedelta(0)       # offset from the machine's time, set by RQDT

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(a.port):
        os.remove(a.port)
    os.symlink(os.ttyname(slave), a.port)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    print(f'charger: {a.memory} on {a.port}', file=sys.stderr, flush=True)
    line = b''
    try:
        while True:
            select.select([master], [], [])
            line += os.read(master, 256)
            while b'\r\n' in line:
                command, line = line.split(b'\r\n', 1)
                command = command.decode('latin-1')
                print(f'charger: {command}', file=sys.stderr, flush=True)
                if command == 'DWNL':
                    data = memory.encode('latin-1')
                    for i in range(0, len(data), 64):
                        os.write(master, data[i:i + 64])
                        time.sleep(0.01)
                elif command == 'REST':
                    end = memory.index('END')
                    memory = memory[:header] + memory[end:end + counter] + '00000' + memory[end + counter + 5:]
                    os.write(master, b'MEMORY ERASED\r\n')
                elif command.startswith('RQDT') and len(command) == 14:
                    d = command[4:]
                    set_to = datetime.datetime(2000 + int(d[8:10]), int(d[6:8]), int(d[4:6]), int(d[2:4]), int(d[0:2]))
                    clock = set_to - datetime.datetime.now().replace(second=0, microsecond=0)
                    os.write(master, b'DATE TIME SET\r\n')
                elif command == 'TIME':
                    now = datetime.datetime.now() + clock
                    os.write(master, f'{now:%H:%M %d/%m/%y} FW {firmware}\r\n'.encode('latin-1'))
    finally:
        os.remove(a.port)


if __name__ == '__main__':
    main()
